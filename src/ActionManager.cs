/*
 * Rate-limits taps: JudgeCouldTap accepts a tap only when none has been recorded or the last
 * accepted one is at least _tapGap real-time seconds old, and it appends each accepted time to
 * _tapTimes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionManager
{
    public float _tapGap;
    
    public List<float> _tapTimes = new List<float>();

    public bool JudgeCouldTap()
    {
        if (_tapTimes.Count == 0 || Time.realtimeSinceStartup - _tapTimes[_tapTimes.Count - 1] >= _tapGap)
        {
            _tapTimes.Add(Time.realtimeSinceStartup);
            return true;
        }
        return false;
    }

    protected int GetRandomValue(int count)
    {
        return UnityEngine.Random.Range(0, count);
    }
}
