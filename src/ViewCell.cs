/*
 * Serializable enums for the four cell wall directions, in the order top, right, bottom, left, and
 * for a level limit of none, seconds or steps.
 */
using UnityEngine;
[System.Serializable]
public enum ECellwallDir
{
    top,
    right,
    bottom,
    left,
}
[System.Serializable]
public enum ELevelLimit
{
    none,
    limit_seconds,
    limit_steps
}
