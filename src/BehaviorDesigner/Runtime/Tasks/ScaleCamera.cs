/*
 * Persistent action that moves the camera controller's size toward a target at a constant rate,
 * chosen so the change spans the given time, or sets the size at once when that time is zero.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class ScaleCamera : PersistentAction
    {
        [Tooltip("相机目标缩放值")]  public SharedFloat _cameraSize;
        [Tooltip("缩放动画时间")]    public SharedFloat _scaleTime;
        [Tooltip("缩放速度")]        public SharedFloat _scaleSpeed;

        private float scaleDelta;
        private float startTime;
        private bool immediately;

        public override void OnStartAction()
        {
            // Rate per second needed to close the gap in _scaleTime seconds; for example, size 10
            // to 6 over 2 s gives 2. Only its magnitude is used below, so direction comes from
            // MoveTowards.
            scaleDelta = (CameraController.instance.CameraSize - _cameraSize.Value)/_scaleTime.Value;
            startTime = Time.realtimeSinceStartup;

            DebugWrapper.GetInstance().Log(scaleDelta);
			
            // A time of zero, within epsilon, skips the animation, and the first update snaps
            // straight to the target.
            if (Mathf.Abs(_scaleTime.Value) <= Mathf.Epsilon)
            {
                immediately = true;
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            if (immediately)
            {
                CameraController.instance.CameraSize = _cameraSize.Value;
				return TaskStatus.Success;
            }
			
            // Finishes once within 0.05 of the target; MoveTowards never overshoots, so a size of
            // 6.03 against a target of 6 already counts as done.
            if (Mathf.Abs(CameraController.instance.CameraSize - _cameraSize.Value) >= 0.05f)
            {
                CameraController.instance.CameraSize = Mathf.MoveTowards(CameraController.instance.CameraSize, _cameraSize.Value, Mathf.Abs(scaleDelta) * Time.deltaTime);
				return TaskStatus.Running;
            }
            else
				return TaskStatus.Success;
        }

        public override void PreExport()
        {
            
        }
    }
}
