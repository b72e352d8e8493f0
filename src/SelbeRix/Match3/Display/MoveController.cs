/*
 * Drives a Transform from BeginPos to DestPos, one step per Tick call, in one of two modes. The
 * frame-based MoveTo spreads the move over a number of scheduled frames and pauses itself when
 * done. The progress-based MoveTo follows an external IMoveProgress fraction. Every move call
 * first kills any DOTween tweens on the Transform so that they do not fight the controller's own
 * position writes. Tick does nothing while paused, and the controller starts out paused.
 */
using UnityEngine;
using DG.Tweening;

namespace SelbeRix.Match3.Display {
    public class MoveController
    {
        private bool            _paused = true;
        public int              BeginFrame;
        public int              DueFrame;
        public Vector3          BeginPos;
        public Vector3          DestPos;
        public Transform        Transform;
        public IMoveProgress    MoveProgress;

        public bool Paused {
            get { return _paused; }
            set { _paused = value; }
        }

        public void ImmediatelyMoveTo(Vector3 destPos) {
            Transform.DOKill();
            DestPos = destPos;
            Transform.position = destPos;
            // Pausing after the jump keeps Tick from lerping back from an older BeginPos.
            _paused = true;
        }

        public void MoveTo(int dueFrame, Vector3 destPos) {
            Transform.DOKill();
            _paused = false;
            // Clearing MoveProgress is what selects the frame-based branch in Tick.
            MoveProgress = null;
            BeginFrame = FrameSchedule.Inst.FrameCount;
            DueFrame = dueFrame;
            BeginPos = Transform.position;
            DestPos = destPos;
            // A zero or negative duration snaps at once; Tick then also clamps p to 1 and pauses.
            if(DueFrame <= 0) {
                Transform.position = DestPos;
            }
        }

        public void MoveTo(IMoveProgress moveProgress, Vector3 beginPos, Vector3 destPos) {
            Transform.DOKill();
            _paused = false;
            MoveProgress = moveProgress;
            BeginPos = beginPos;
            DestPos = destPos;
        }

        public void Tick() {
            if(_paused) {
                return;
            }
            if(MoveProgress != null) {
                // This mode never pauses itself; it keeps following CompletedPercent until another
                // move call or the Paused setter stops it.
                Transform.position = Vector3.Lerp(BeginPos, DestPos, MoveProgress.CompletedPercent);
            }
            else {
                int pastFrame = FrameSchedule.Inst.FrameCount - BeginFrame;
                // Each elapsed frame counts as one fixed step, and the render time since the last
                // fixed step is added for smoothing. Example: 3 frames past, fixedDeltaTime 0.02,
                // 0.01 s into the step gives 0.07 s; with DueFrame 5, dueTime is 0.1 and p is 0.7.
                float pastTime = pastFrame * Time.fixedDeltaTime + Time.time - Time.fixedTime;
                float dueTime = DueFrame * Time.fixedDeltaTime;
                float p = pastTime/dueTime;
                // Checking DueFrame here also covers the division by a zero dueTime above, which
                // would leave p infinite or NaN.
                if(DueFrame <= 0 || p > 1) {
                    _paused = true;
                    p = 1;
                }
                Transform.position = Vector3.Lerp(BeginPos, DestPos, p);
            }
        }

        public void Destroy() {
        }
    }
}
