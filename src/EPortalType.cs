/*
 * Declares a serializable enum with three portal states: None, which is 0, then In and Out.
 */
using System;
[System.Serializable]
public enum EPortalType
{
    None,
    In,
    Out
}
