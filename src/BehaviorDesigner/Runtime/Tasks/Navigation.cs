/*
 * Walks a character between two navigation points and finishes when its navigation stops. OnAwake
 * resolves both points once. OnStartAction gets or creates the character, places it at the start
 * and calls Move toward the end. OnUpdateAction polls IsNavgation, then optionally removes the
 * character and turns it toward _endTurnPosId.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class Navigation : PersistentAction
    {
        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        [Tooltip("角色ID")]
        public SharedInt _characterId;
        [Tooltip("寻路起始点ID")]
        public SharedInt _startNavPosId;
        [Tooltip("寻路结束点ID")]
        public SharedInt _endNavPosId;
        public SharedString _walkAnim = "Walk";
        public SharedInt _endTurnPosId;
        public SharedBool _removeOnEnd;

        public SharedFloat _navigationTime;

        private CharacterBase _character;
        Transform _startTrans;
        Transform _endTrans;
        bool _end = false;

        public override void OnAwake()
        {
            // Resolved in OnAwake, so the point IDs must be set before the tree awakes; a missing
            // point stays null and falls back in OnStartAction.
            _startTrans = NavigationPointManager.GetInstance().GetNavPoint(_startNavPosId.Value);
            _endTrans = NavigationPointManager.GetInstance().GetNavPoint(_endNavPosId.Value);
        }

        public override void OnStartAction()
        {
            _character = CharacterManager.instance.GetOrNewCharacter(_characterId.Value);
            if (_character != null) 
            {
                // A missing start or end point falls back to the character's current position, so
                // with both missing the character walks from where it stands to the same spot.
                var startPos = _startTrans != null ? _startTrans.position : _character.transform.position;
                startPos.z = 0;
                var endPos = _endTrans != null ? _endTrans.position : _character.transform.position;
                endPos.z = 0;

                _character.transform.position = startPos;
                _character.Move(startPos, endPos, _walkAnim.Value);
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_end)
                return TaskStatus.Success;

            // Fails when GetOrNewCharacter returned null in OnStartAction.
            if (_character == null)
            {
                return TaskStatus.Failure;
            }

            if (!_character.IsNavgation)
            {
                if (_removeOnEnd.Value) {
                    CharacterManager.instance.RemoveCharacter(_characterId.Value);
                }
                _character.Turn(_endTurnPosId.Value, false);
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }
        public override void OnEnd()
        {
        }

        public override void PreImport()
        {

        }

        public override void PreExport()
        {

        }
    } 
}
