/*
 * Contract for an object that exposes a read-only availability flag and a CharActionManager
 * reference that can be set and read.
 */
using UnityEngine;

public interface IActionCondition
{
    bool IsAvailable
    {
        get;
    }

    CharActionManager actionMgr
    {
        set;
        get;
    }
}
