/*
 * Plays a named animation on a character. Unless _immediately is set, the task keeps running until
 * the animation's completion callback fires. OnStartAction fetches or creates the character by id
 * and starts the animation, and OnUpdateAction succeeds once _end is true.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class CharacterAnimation : PersistentAction
    {
        [Tooltip("角色ID")] public SharedInt _characterId;

        [Tooltip("角色动作")] public SharedString _animName;

        [Tooltip("是否不等动画播完就立即完成节点")] public SharedBool _immediately;

        private bool _end;


        public override void OnAwake()
        {
            _end = false;
        }

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnStartAction()
        {
            var ch = MonoBehaviourSingleton<CharacterManager>.instance.GetOrNewCharacter(_characterId.Value);
            // If no character is returned, _end is never set here and the task stays Running.
            if (ch != null)
            {
                if (!_immediately.Value)
                {
                    // The callback sets _end, so the task succeeds on the first update after the
                    // animation reports completion.
                    ch.PlayAnim(_animName.Value, () => { _end = true; });
                }
                else
                {
                    ch.PlayAnim(_animName.Value);

                    // With _immediately set, the task succeeds on the next update while the
                    // animation is still playing.
                    _end = true;
                }
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_end)
            {
                return TaskStatus.Success;
            }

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
