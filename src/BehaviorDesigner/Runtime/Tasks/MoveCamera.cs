/*
 * Moves the camera to a navigation point and/or changes CameraController's size, either at once or
 * animated over a set time. OnStartAction captures the start and destination positions and a
 * per-second size rate, and snaps straight to the target when a duration is zero. OnUpdateAction
 * then picks a branch from the move and scale flags and advances each animation every frame
 * through Move and Scale. It depends on the fields OnStartAction sets (_startPos, _destPos, _t0,
 * _valid, scaleDelta and immediately), so OnStartAction must run first.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class MoveCamera : PersistentAction
    {
        [Tooltip("移动相机")]
        public SharedBool _move;

        [Tooltip("相机目标虚拟点ID")]
        public SharedInt _viewNavId;

        [Tooltip("平移时间  0是瞬间移动")]
        public SharedFloat _moveTime;

        [Tooltip("缩放相机")]
        public SharedBool _scale;

        [Tooltip("相机目标缩放值 范围 3 - 5  3最近  5最远")]
        public SharedFloat _scaleSize;

        [Tooltip("缩放动画时间")]
        public SharedFloat _scaleTime;

        /// <summary>
        /// Real-time stamp at which the animated move began; Move measures progress from it.
        /// </summary>
        private float _t0;
        private Vector3 _startPos;
        private Vector3 _destPos;
        /// <summary>
        /// True only when a move was requested and the navigation point resolved; while it is
        /// false, the move branches wait or log instead of moving.
        /// </summary>
        private bool _valid;
        private Camera _cam;


        public override void OnAwake()
        {

        }

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnStartAction()
        {
            _valid = false;
            _cam = CameraController.camera;
            runningTime = 0f;
            if (_cam != null)
            {
                if (_move.Value)
                {
                    var navPoint = NavigationPointManager.GetInstance().GetNavPoint(_viewNavId.Value);
                    if (navPoint != null)
                    {
                        _valid = true;
                        _startPos = _cam.transform.position;
                        _destPos = navPoint.position;
                        // The marker's z is dropped, so the camera always ends at z = 0.
                        _destPos.z = 0;
                        if (_moveTime.Value == 0)
                        {
                            _cam.transform.position = _destPos;
                        }
                        else
                        {
                            _t0 = Time.realtimeSinceStartup;
                            if (_moveTime.Value < float.Epsilon)
                            {
                                _moveTime = float.Epsilon;//防止为0后产的NaN错误
                            }
                        }
                    }
                    else
                    {
                        DebugWrapper.GetInstance().LogError(string.Format("NavPoint {0} is null", _viewNavId.Value));
                    }
                }

                if (_scale.Value)
                {
                    // Per-second size change, positive when zooming in. From size 5 to target 3
                    // over 2 s it is 1, and Scale subtracts 1 × deltaTime each frame. With a zero
                    // time this quotient goes unused, because the immediately path sets the size
                    // directly.
                    scaleDelta = (CameraController.instance.CameraSize - _scaleSize.Value) / _scaleTime.Value;
                    startTime = Time.realtimeSinceStartup;
                    if (_scaleTime.Value == 0)
                    {
                        CameraController.instance.CameraSize = _scaleSize.Value;
                        immediately = true;
                    }
                }
            }
        }

        private float scaleDelta;
        private float startTime;
        private bool immediately = false;
        private float runningTime;

        public override TaskStatus OnUpdateAction()
        {
			runningTime += Time.deltaTime;

            // Timeout: whatever the branch, the task succeeds once it has run half a second past
            // both durations. With moveTime 2 and scaleTime 1 it finishes after 2.5 s even if Move
            // or Scale is not done. Both durations count even when their flag is off.
            if (runningTime > _moveTime.Value + 0.5f && runningTime > _scaleTime.Value + 0.5f)
            {
                return TaskStatus.Success;
            }

            if (_scale.Value)
            {
                // A size outside 2–6 is treated as out of range: the target size and the
                // destination are applied at once and the task ends.
                if (CameraController.instance.CameraSize > 6 || CameraController.instance.CameraSize < 2)
                {
                    CameraController.instance.CameraSize = _scaleSize.Value;
                    if (_move.Value)
                    {
                        CameraController.instance.SetPosition(_destPos);
                    }
                    return TaskStatus.Success;
                }
            }

            if (_move.Value && !_scale.Value)
            {
                // Without a resolved nav point the move never starts, and the task stays Running
                // until the timeout above.
                if (!_valid) {
                    return TaskStatus.Running;
                }
                if (_moveTime.Value == 0 || Move()) {
                    return TaskStatus.Success;
                }
                return TaskStatus.Running;
            }

            if (!_move.Value && _scale.Value)
            {
                if (immediately) {
                        CameraController.instance.CameraSize = _scaleSize.Value;
                        return TaskStatus.Success;
                } else if(Scale()) {
                    return TaskStatus.Success;
                }
                    return TaskStatus.Running;
            }

            if (_move.Value && _scale.Value)
            {
                if (!_valid)
                {
                    DebugWrapper.GetInstance().LogError("错误错误");
                    return TaskStatus.Running;
                }

                var falgM = false;

                if (_moveTime.Value == 0) {
                    falgM = true;
                } else falgM = Move();
               
                var falgS = false;
                if (immediately)
                {
                    CameraController.instance.CameraSize = _scaleSize.Value;
                    falgS = true;
                }
                else falgS = Scale();

                if (falgM == true && falgS == true) { return TaskStatus.Success; }

                return TaskStatus.Running;
            }

            // Reached only when both flags are off; it logs every frame until the timeout ends the
            // task.
            DebugWrapper.GetInstance().LogError("未选择移动或缩放");

            
            
            return TaskStatus.Running;

        }

        public bool Move() {
            // Progress uses real time, unlike the timeout's scaled deltaTime. It is clamped to 1
            // on the final frame so the camera lands exactly on _destPos.
            var t = (Time.realtimeSinceStartup - _t0) / _moveTime.Value;
            var flag = false;
            if (t >= 1)
            {
                flag = true;
                t = 1;
            }
            // Slerp interpolates the positions along an arc around the origin rather than along a
            // straight line.
            _cam.transform.position = Vector3.Slerp(_startPos, _destPos, t);

            return flag;
        }

        public bool Scale() {
            var flag = false;
            // Done once the size is within 0.05 of the target; until then each frame moves it by
            // scaleDelta × deltaTime.
            if (Mathf.Abs(CameraController.instance.CameraSize - _scaleSize.Value) >= 0.05f)
            {
                CameraController.instance.CameraSize -= (scaleDelta * Time.deltaTime);
            }
            else { flag = true; }
            return flag;
        }

        public override void OnEnd()
        {

        }

        public override void PreExport()
        {
        }
    }
}
