// Stands in for vp_Timer: calls a method after a delay, repeatedly, or over a span of time, on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed calls sit in one static list that a hidden persistent object, made on first use, fires
/// each frame against its own clock.
/// </summary>
public class vp_Timer : MonoBehaviour
{
    // Gets the seconds since the timer first fired.
    public delegate void Callback(float deltaTime);
    public delegate void ArgCallback(object args);

    /// <summary>
    /// Handle is empty and every In ignores timerHandle in this stub, so a handle cannot cancel or
    /// query its timer, unlike vp_Timer's Handle.
    /// </summary>
    public class Handle { }

    sealed class Event
    {
        public float due, first, interval, span = -1;
        public int left;
        public Callback callback;
        public ArgCallback argCallback;
        public object args;
        public Action end;
        public bool cancelled;
    }

    static readonly List<Event> events = new List<Event>();
    static vp_Timer runner;
    static float now;

    static void Schedule(Event e, float delay)
    {
        if (runner == null)
        {
            events.Clear();
            var go = new GameObject("Timers");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<vp_Timer>();
        }
        e.due = e.first = now + Math.Max(delay, 0);
        events.Add(e);
    }

    public static void In(float delay, Callback callback, Handle timerHandle = null) => In(delay, callback, 1, 0, timerHandle);

    // iterations of 0 or less repeat until cancelled.
    public static void In(float delay, Callback callback, int iterations, float interval, Handle timerHandle = null)
        => Schedule(new Event { callback = callback, left = iterations, interval = interval }, delay);

    public static void In(float delay, ArgCallback callback, object arguments, Handle timerHandle = null)
        => Schedule(new Event { argCallback = callback, args = arguments, left = 1 }, delay);

    // Calls changed every interval until duration has passed (the last call gets at least duration), then end.
    public static void In(float delay, Callback changed, Action end, float duration, float interval)
        => Schedule(new Event { callback = changed, end = end, interval = interval, span = duration }, delay);

    public static void Cancel(Callback callback)
    {
        foreach (var e in events) if (e.callback == callback) e.cancelled = true;
        events.RemoveAll(e => e.cancelled);
    }

    void Update()
    {
        now += Time.deltaTime;
        foreach (var e in events.ToArray())
        {
            if (e.cancelled || now < e.due) continue;
            float since = now - e.first;
            bool last = e.span >= 0 ? since >= e.span : e.left == 1;
            if (last) e.cancelled = true;
            try
            {
                if (e.argCallback != null) e.argCallback(e.args);
                else e.callback(since);
                if (last) e.end?.Invoke();
            }
            catch (Exception ex) { Debug.LogException(ex); }
            if (e.left > 1) e.left--;
            e.due += Math.Max(e.interval, 0);
            if (e.due < now) e.due = now;
        }
        events.RemoveAll(e => e.cancelled);
    }
}
