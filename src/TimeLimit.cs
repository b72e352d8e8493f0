/*
 * A condition that holds from local hour begin up to but not including end; for example, 9 and 17
 * cover 9:00 to 16:59.
 */
using System;

public class TimeLimit : IActionCondition
{
    public int begin;
    public int end;

    public CharActionManager actionMgr
    {
        get;
        set;
    }

    public bool IsAvailable
    {
        get
        {
            return DateTime.Now.Hour >= begin && DateTime.Now.Hour < end;
        }
    }
}
