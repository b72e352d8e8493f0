/*
 * Message kinds Str and Picture; Count, value 2, is the number of kinds.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    public enum MsgTypeEnum
    {
        Str,
        Picture,
        Count
    }
}
