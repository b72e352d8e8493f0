/*
 * Waits a set number of real-time seconds, then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class Delay : PersistentAction
    {
        [Tooltip("延迟时间")] public SharedFloat _time;
        private float _t0;

        public override void OnAwake()
        {
        }

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnStartAction()
        {
            _t0 = Time.realtimeSinceStartup;
            // Zero or negative delays are raised to float.Epsilon so the division below never
            // divides by zero, and such a delay succeeds on the first update.
            if (_time.Value < float.Epsilon)
            {
                _time = float.Epsilon;
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            // t is the fraction of the delay that has passed. For example, 1.5 s elapsed of a 3 s
            // delay gives 0.5, so the task is Running.
            float t = (Time.realtimeSinceStartup - _t0) / _time.Value;
            if (t >= 1f)
                return TaskStatus.Success;
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
        }

        public override void PreExport()
        {
        }
    }
}
