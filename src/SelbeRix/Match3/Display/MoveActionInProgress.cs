/*
 * Drives the owner's MoveController from an IMoveProgress between two points. The action ends when
 * the progress object is null or reports IsCompleted, so a null progress ends at the first check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SelbeRix.Match3.Display
{
    public class MoveActionInProgress : DueAction
    {
        public DisplayObject Owner;
        IMoveProgress _moveProgress;
        Vector3 _beginPos;
        Vector3 _destPos;
        public MoveActionInProgress(IMoveProgress moveProgress, Vector3 beginPos, Vector3 destPos)
        {
            _moveProgress = moveProgress;
            _beginPos = beginPos;
            _destPos = destPos;
        }

        public override void Start()
        {
            Owner.MoveController.MoveTo(_moveProgress, _beginPos, _destPos);
        }

        public override void Terminate()
        {

        }

        public override bool CheckEndEveryFrame()
        {
            return  _moveProgress == null || _moveProgress.IsCompleted;
        }
    }
}
