/*
 * Turns a character toward a navigation point and then waits a fixed 0.7 seconds of real time
 * before succeeding. OnStartAction looks up the character and the point and records the start
 * time; OnUpdateAction compares elapsed time against it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class CharacterOrientation : PersistentAction
    {
        public CharacterOrientation()
        {
        }

        [Tooltip("角色ID")] public SharedInt _characterId;

        [Tooltip("角色朝向虚拟点ID")] public SharedInt _orientationNavId;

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
            var ch = MonoBehaviourSingleton<CharacterManager>.instance.GetOrNewCharacter(_characterId.Value);
            if (ch != null)
            {
                Transform pos = MonoBehaviourSingleton<NavigationPointManager>.GetInstance()
                    .GetNavPoint(_orientationNavId.Value);
                // When the character or the point is missing, no turn happens, but the timer still
                // starts and the task still succeeds after the wait.
                if (pos != null)
                {
                    ch.Turn(pos.position, false);
                }
            }

            // realtimeSinceStartup ignores Time.timeScale, so the wait lasts the same whether game
            // time is paused or scaled.
            _t0 = Time.realtimeSinceStartup;
        }

        public override TaskStatus OnUpdateAction()
        {
            // The comparison is strict, so at exactly 0.7 seconds the task is still Running.
            if ((Time.realtimeSinceStartup - _t0) > 0.7f)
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
