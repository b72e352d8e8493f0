// Stands in for LeanTween: delayed calls, value and move tweens (linear) and call sequences, run each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    public int uniqueId;
    internal GameObject gameObject;
    internal bool hasObject, cancelled;
    internal float time, passed;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;
    internal Action start;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }

    // Returns true when done.
    internal bool Tick(float dt)
    {
        if (hasObject && gameObject == null) return true;
        if (start != null) { start(); start = null; }
        passed += dt;
        float ratio = time > 0 ? Math.Min(passed / time, 1f) : 1f;
        onUpdate?.Invoke(ratio);
        if (ratio < 1) return false;
        onComplete?.Invoke();
        onCompleteObject?.Invoke(onCompleteParam);
        return true;
    }
}

public class LTSeq
{
    float time;

    public LTSeq append(float delay) { time += delay; return this; }

    public LTSeq append(Action callback) { LeanTween.delayedCall(time, callback); return this; }

    public LTSeq append(Action<object> callback, object obj) { LeanTween.delayedCall(time, callback).setOnCompleteParam(obj); return this; }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;
    static int lastId;

    static LTDescr Add(GameObject gameObject, float time)
    {
        if (runner == null)
        {
            tweens.Clear();
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        var d = new LTDescr { uniqueId = ++lastId, gameObject = gameObject, hasObject = gameObject != null, time = time };
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (var d in tweens.ToArray())
        {
            if (d.cancelled) continue;
            bool done = true;
            try { done = d.Tick(Time.deltaTime); }
            catch (Exception e) { Debug.LogException(e); }
            if (done) tweens.Remove(d);
        }
    }

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, delayTime).setOnComplete(callback);

    public static LTDescr delayedCall(float delayTime, Action<object> callback)
    {
        var d = Add(null, delayTime);
        d.onCompleteObject = callback;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var d = Add(gameObject, time);
        d.onUpdate = r => callOnUpdate(from + (to - from) * r);
        return d;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var d = Add(gameObject, time);
        Vector3 from = default;
        d.start = () => from = gameObject.transform.position;
        d.onUpdate = r => gameObject.transform.position = from + (to - from) * r;
        return d;
    }

    public static void cancel(GameObject gameObject) => Cancel(d => d.hasObject && d.gameObject == gameObject);

    public static void cancel(int uniqueId) => Cancel(d => d.uniqueId == uniqueId);

    static void Cancel(Predicate<LTDescr> match)
    {
        foreach (var d in tweens) if (match(d)) d.cancelled = true;
        tweens.RemoveAll(d => d.cancelled);
    }

    public static LTSeq sequence(bool initSequence = true) => new LTSeq();
}
