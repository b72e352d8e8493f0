/*
 * Runs for a set number of frames and reports progress to a callback on each Update. The callback
 * receives either frame counts (past, due) or, with the float overload, elapsed and total seconds
 * derived from the fixed timestep. Start must run first, because it records the frame count the
 * seconds form measures from.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// 动作传入回调，而不是启动时执行一次
    /// </summary>
    public class CallbackDueAction : FrameDueAction
    {
        private Action<int, int> _callbackInFixedUpdate;
        private Action<float, float> _callbackInUpdate;
        private float   _dueTime;
        private int _beginFrame;

        public CallbackDueAction(int dueFrame, Action<int, int> callback) {
            _dueFrame = dueFrame;
            _callbackInFixedUpdate = callback;
            _callbackInUpdate = null;
            _dueTime = 0f;
        }
        public CallbackDueAction(int dueFrame, Action<float, float> callback) {
            _dueFrame = dueFrame;
            _callbackInFixedUpdate = null;
            _callbackInUpdate = callback;
            // With a fixed timestep of 0.02, a due frame of 30 becomes a due time of 0.6 seconds.
            _dueTime = _dueFrame * Time.fixedDeltaTime;
        }

        public override void Start() {
            _beginFrame = FrameSchedule.Inst.FrameCount;
        }

        public override bool RunInUpdate()
        {
            // Returns true only for the seconds form.
            return _callbackInUpdate != null;
        }

       public override void Update()
        {
            if (_callbackInFixedUpdate != null){
                // The frame form passes _pastFrame, which only CheckEndEveryFrame advances.
                _callbackInFixedUpdate(_pastFrame, _dueFrame);
            }
            else if (_callbackInUpdate != null){
                var ticks = (FrameSchedule.Inst.FrameCount - _beginFrame);
                float past = ticks * Time.fixedDeltaTime;
                // Time.time minus Time.fixedTime adds the time since the last fixed step, so 10
                // ticks at 0.02 plus 0.007 gives 0.207 seconds.
                past += (Time.time - Time.fixedTime);
                _callbackInUpdate(past, _dueTime);
            }
        }

        public override void Terminate() {
        }
    }
}
