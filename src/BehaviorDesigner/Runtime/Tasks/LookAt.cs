/*
 * Turns one character toward another and keeps tracking the target while it is navigating.
 * OnStartAction looks both up by id, stores the character's rotation and turns it once.
 * OnUpdateAction fails if either is missing. After the first second, it re-turns the character on
 * each update and adds up the angle turned. It succeeds on the first update in which the target is
 * not navigating.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class LookAt : PersistentAction
    {
        public SharedInt characterID;

        public SharedInt targetID;

        private CharacterBase character;
        private CharacterBase target;
        Quaternion _currentQuat;
        /// <summary>
        /// Scaled seconds added on each update; the character is re-turned only once this passes 1.
        /// </summary>
        float _time;
        /// <summary>
        /// Degrees turned since the last Turn animation. For example, turns of 8, 7 and 6 degrees
        /// reach 21, which plays Turn and resets this to 0.
        /// </summary>
        float _angle;

        /// <summary>
        /// 朝向
        /// </summary>
        public override void OnStartAction()
        {
            character = MonoBehaviourSingleton<CharacterManager>.instance.GetCharacter(characterID.Value);
            target = MonoBehaviourSingleton<CharacterManager>.instance.GetCharacter(targetID.Value);
            if (character != null)
                _currentQuat = character.quaternion;
            if (character != null && target != null)
            {
                character.Turn(target.transform.position);
            }
        }

        /// <summary>
        /// 追踪目标
        /// </summary>
        public override TaskStatus OnUpdateAction()
        {
            if (null == character)
            {
                DebugWrapper.GetInstance().LogError("null character");
                return TaskStatus.Failure;
            }

            if (null == target)
            {
                DebugWrapper.GetInstance().LogError("null target");
                return TaskStatus.Failure;
            }

            if (null == target.transform)
            {
                DebugWrapper.GetInstance().LogError("null  target.transform");
                return TaskStatus.Failure;
            }

            _time += Time.deltaTime;

            if (_time > 1f)
            {
                _currentQuat = character.quaternion;
                character.Turn(target.transform.position, true);

                // Measures the angle between the rotation before and after this update's Turn
                // call.
                _angle += Quaternion.Angle(_currentQuat, character.quaternion);
                if (_angle >= 20)
                {
                    _angle = 0;
                    character.PlayAnim("Turn");
                }
            }

            // If the target stops navigating within the first second, the task succeeds without
            // any re-turn.
            if (target.IsNavgation)
                return TaskStatus.Running;
            return TaskStatus.Success;
        }

        public override void PreExport()
        {
        }
    }
}
