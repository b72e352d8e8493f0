using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// The match-3 clock. Each FixedUpdate after Start is one logic frame: FrameCount goes up by one
    /// and the due actions run, priority by priority in eFrameActionPriority order, and in
    /// registration order within a priority. Display actions run every Update.
    /// </summary>
    public class FrameSchedule : SingletonDestroyOnLoad<FrameSchedule>
    {
        private class FrameAction : IFrameActionIndex
        {
            public Action<object> Callback;
            public object Arg;
            public int NextFrame;
            // Frames between runs; 0 runs once.
            public int Interval;
            // Runs left; -1 for no limit.
            public int Times;
            public bool Removed;

            public void Remove()
            {
                Removed = true;
            }
        }

        private class Driver : MonoBehaviour
        {
            public FrameSchedule Schedule;

            private void FixedUpdate()
            {
                Schedule.Tick();
            }

            private void Update()
            {
                Schedule.RunList(Schedule._displayActions, false);
            }
        }

        private readonly List<FrameAction>[] _actions = new List<FrameAction>[(int)eFrameActionPriority.COUNT];
        private readonly List<FrameAction> _displayActions = new List<FrameAction>();
        private Driver _driver;

        public int FrameCount { get; private set; }

        public FrameSchedule()
        {
            for (int i = 0; i < _actions.Length; i++)
            {
                _actions[i] = new List<FrameAction>();
            }
        }

        /// <summary>
        /// Starts the clock from frame 0; the actions already registered stay.
        /// </summary>
        public void Start()
        {
            FrameCount = 0;
            if (_driver == null)
            {
                _driver = Binder.gameObject.AddComponent<Driver>();
                _driver.Schedule = this;
            }
        }

        /// <summary>
        /// Runs every interval frames (every frame for 1 or less) until removed.
        /// </summary>
        public IFrameActionIndex RegisterAction(eFrameActionPriority priority, Action action, int interval = 1)
        {
            return RegisterAction(priority, action, -1, interval);
        }

        /// <summary>
        /// Runs times times (at least once; -1 for no limit), every interval frames.
        /// </summary>
        public IFrameActionIndex RegisterAction(eFrameActionPriority priority, Action action, int times, int interval)
        {
            interval = Math.Max(interval, 1);
            return Add(priority, x => action(), null, interval, interval, times);
        }

        /// <summary>
        /// Runs once, frames frames from now; with interval above 0 it then repeats every interval
        /// frames until removed.
        /// </summary>
        public IFrameActionIndex RegisterDelayAction(eFrameActionPriority priority, Action action, int frames, int interval = -1)
        {
            return Add(priority, x => action(), null, frames, Math.Max(interval, 0), -1);
        }

        public IFrameActionIndex RegisterDelayAction(eFrameActionPriority priority, Action<object> action, int frames, object arg, int interval = -1)
        {
            return Add(priority, action, arg, frames, Math.Max(interval, 0), -1);
        }

        public IFrameActionIndex RegisterDisplayAction(Action action)
        {
            FrameAction frameAction = new FrameAction { Callback = x => action(), Interval = 1, Times = -1 };
            _displayActions.Add(frameAction);
            return frameAction;
        }

        public void RemoveAction(IFrameActionIndex index)
        {
            if (index != null)
            {
                index.Remove();
            }
        }

        private FrameAction Add(eFrameActionPriority priority, Action<object> callback, object arg, int delay, int interval, int times)
        {
            FrameAction frameAction = new FrameAction
            {
                Callback = callback,
                Arg = arg,
                NextFrame = FrameCount + Math.Max(delay, 0),
                Interval = interval,
                Times = times
            };
            _actions[(int)priority].Add(frameAction);
            return frameAction;
        }

        private void Tick()
        {
            FrameCount++;
            for (int i = 0; i < _actions.Length; i++)
            {
                RunList(_actions[i], true);
            }
        }

        /// <summary>
        /// Actions added while the list runs are reached in the same pass when they are due.
        /// </summary>
        private void RunList(List<FrameAction> list, bool byFrame)
        {
            for (int i = 0; i < list.Count; i++)
            {
                FrameAction frameAction = list[i];
                if (frameAction.Removed || (byFrame && frameAction.NextFrame > FrameCount))
                {
                    continue;
                }
                if (frameAction.Times > 0)
                {
                    frameAction.Times--;
                }
                if (frameAction.Interval <= 0 || frameAction.Times == 0)
                {
                    frameAction.Removed = true;
                }
                frameAction.NextFrame = FrameCount + frameAction.Interval;
                frameAction.Callback(frameAction.Arg);
            }
            list.RemoveAll(x => x.Removed);
        }
    }
}
