/*
 * Spawns or reuses a character, optionally places it at a spawn point, stops it and turns it
 * toward an orientation point, then succeeds on the first update.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class NewCharacter : PersistentAction
    {
        [Tooltip("角色ID")]
        public SharedInt _characterId;
        [Tooltip("出生点ID")]
        public SharedInt _navPosId;
        [Tooltip("角色朝向虚拟点ID")]
        public SharedInt _orientationNavId;

        [Tooltip("强制设置角色位置")]
        public SharedBool _force;

        CharacterBase _character = null;
        Vector3 _pos;

        public override void OnAwake()
        {
            // Spawn position cached at awake with z = 0; if the point is missing, _pos stays
            // Vector3.zero.
            var transPos = NavigationPointManager.GetInstance().GetNavPoint(_navPosId.Value);
            if (transPos != null)
            {
                _pos = transPos.position;
                _pos.z = 0;
            }
        }

        public override bool IsSaveOnStart
        {
            get { return true; }
        }

        public override void OnStartAction()
        {
            _character = CharacterManager.instance.GetOrNewCharacter(_characterId.Value);
            if (_character != null)
            {
                _character.gameObject.SetActive(true);
                // Without _force, only a character that is not currently rendering is moved, so
                // one already on screen keeps its place.
                if (_force.Value)
                {
                    _character.SetPosition(_pos);
                }
                else if (!_character.IsRendering)
                {
                    _character.SetPosition(_pos);
                }
                // Called whether or not the position was changed.
                _character.StopMove();

                var _orientation = NavigationPointManager.GetInstance().GetNavPoint(_orientationNavId.Value);
                if (_orientation != null)
                {
                    _character.Turn(_orientation.position , true);
                }
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            return TaskStatus.Success;
        }

        public override void PreExport()
        {

        }
    } 
}
