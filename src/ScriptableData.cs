/*
 * Empty ScriptableObject base type for data assets such as Match3SettingData.
 */
using UnityEngine;

public class ScriptableData : ScriptableObject
{
}
