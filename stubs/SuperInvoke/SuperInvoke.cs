// Stands in for JacobGames SuperInvoke: delayed, repeated and frame-skipping jobs run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JacobGames.SuperInvoke
{
    public interface IJob
    {
        void Kill();
    }

    public static class SuperInvoke
    {
        public static IJob Run(float delay, Action action) => Job.Start(new Job { delay = delay, repeats = 1, action = action });

        // repeats of -1 repeat until killed.
        public static IJobRepeat RunRepeat(float delay, float repeatRate, int repeats, Action action)
            => Job.Start(new Job { delay = delay, rate = repeatRate, repeats = repeats, action = action });

        public static IJob SkipFrame(Action action) => SkipFrames(1, action);

        public static IJob SkipFrames(int frames, Action action) => Job.Start(new Job { frames = frames, repeats = 1, action = action });
    }

    sealed class Job : IJobRepeat
    {
        internal float delay, rate, timer;
        internal int repeats, done, frames = -1;
        internal Action action, onComplete, onRepeatComplete;
        JobState state;
        GameObject owner, pauser;
        bool hasOwner, hasPauser, autoResume;

        static readonly List<Job> jobs = new List<Job>();
        static SuperInvokeRunner runner;

        internal static Job Start(Job job)
        {
            if (runner == null)
            {
                jobs.Clear();
                var go = new GameObject("SuperInvoke");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<SuperInvokeRunner>();
            }
            jobs.Add(job);
            return job;
        }

        internal static void Update(float dt)
        {
            foreach (var j in jobs.ToArray())
            {
                try { j.Tick(dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
            jobs.RemoveAll(j => j.state == JobState.Killed || j.state == JobState.Completed);
        }

        void Tick(float dt)
        {
            if (state != JobState.Scheduled && state != JobState.Paused) return;
            if (hasOwner && owner == null) { state = JobState.Killed; return; }
            if (hasPauser)
            {
                if (pauser == null) hasPauser = false;
                else if (!pauser.activeInHierarchy) state = JobState.Paused;
                else if (autoResume) state = JobState.Scheduled;
            }
            if (state == JobState.Paused) return;
            if (frames >= 0) { if (--frames > 0) return; }
            else
            {
                timer += dt;
                float due = done == 0 ? delay : rate;
                if (timer < due) return;
                timer -= due;
            }
            done++;
            if (repeats >= 0 && done >= repeats) state = JobState.Completed;
            action();
            if (repeats != 1) onRepeatComplete?.Invoke();
            if (state == JobState.Completed) onComplete?.Invoke();
        }

        public void Kill() => state = JobState.Killed;

        public IJobRepeat OnComplete(Action action) { onComplete = action; return this; }

        public IJobRepeat OnRepeatComplete(Action action) { onRepeatComplete = action; return this; }

        public int GetCompletedRepeats() => done;

        public int GetRemainingRepeats() => repeats < 0 ? -1 : repeats - done;

        public int GetTotalRepeats() => repeats;

        public IJobRepeat KillOnDetroy(GameObject gameObject) { owner = gameObject; hasOwner = true; return this; }

        public IJobRepeat PauseOnDisable(GameObject gameObject, bool autoResumeOnEnable = true)
        {
            pauser = gameObject;
            hasPauser = true;
            autoResume = autoResumeOnEnable;
            return this;
        }
    }

    sealed class SuperInvokeRunner : MonoBehaviour
    {
        void Update() => Job.Update(Time.deltaTime);
    }
}
