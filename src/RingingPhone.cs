/*
 * Plays a named effect sound and vibrates the device together.
 */
using UnityEngine;
using LuaFramework;

/// <summary>
/// 手机之类的震动发音效
/// </summary>
public class RingingPhone : MonoBehaviour
{
    public void Ringing(string name)
    {
        Util.PlayEffSound(name);
        Handheld.Vibrate();
    }

}
