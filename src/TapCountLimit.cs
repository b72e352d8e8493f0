/*
 * A condition that holds when the last tapCount recorded tap times span at most totalTime. With
 * fewer than tapCount entries it is false. For example, with tapCount 3 and taps at 1.0, 1.8 and
 * 2.5, the span of 1.5 passes for a totalTime of 2.
 */
using System;
using Telvovio.Collections.Constraint;
using UnityEngine;

public class TapCountLimit : IActionCondition
{
    public int totalTime;
    public int tapCount;

    public CharActionManager actionMgr
    {
        get;
        set;
    }

    public bool IsAvailable
    {
        get
        {
            if (actionMgr._tapTimes.Count < tapCount)
            {
                return false;
            }
            float latestTime = actionMgr._tapTimes[actionMgr._tapTimes.Count - 1];
            float oldestTime = actionMgr._tapTimes[actionMgr._tapTimes.Count - tapCount];
            return (latestTime - oldestTime) <= totalTime;
        }
    }
}
