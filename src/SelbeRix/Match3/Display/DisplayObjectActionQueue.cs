/*
 * Creates move, animation and DOTween actions for one DisplayObject, and either runs each one at
 * once or queues it through the base ActionQueue. Every action built here gets _owner as its Owner
 * before it starts or is queued, because these actions read the owner's controllers in Start and
 * in their end checks. The Run methods call Terminate, build the action, Start it and then store
 * it in _action. The Push methods only build the action and pass it to AddAction, so the base
 * class decides when it starts. OccupyMove and OccupyAnim are set by the constructor and only read
 * after that.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// 展示物动作队列
    /// </summary>
    public class DisplayObjectActionQueue : ActionQueue
    {
        /// <summary>
        /// Handed to every action built here as Owner; only the constructor sets it.
        /// </summary>
        DisplayObject _owner;

        public DisplayObjectActionQueue(DisplayObject owner, bool occupyMove, bool occupyAnim)
        {
            _owner = owner;
            OccupyMove = occupyMove;
            OccupyAnim = occupyAnim;
        }

        public bool OccupyMove { get; private set; }
        public bool OccupyAnim { get; private set; }

        //游戏动作
        public void RunMove(int dueFrame, Vector3 destPos)
        {
            // Terminate is called before the new action is built, and _action is overwritten only
            // after Start, so the field ends up holding the action just started.
            Terminate();
            MoveAction action = new MoveAction(dueFrame, destPos);
            if (action != null)
            {
                action.Owner = _owner;
                action.Start();
            }
            _action = action;
        }

        //游戏动作
        public void RunMove(IMoveProgress moveProgress, Vector3 beginPos, Vector3 destPos)
        {
            Terminate();
            MoveActionInProgress action = new MoveActionInProgress(moveProgress, beginPos, destPos);
            if (action != null)
            {
                action.Owner = _owner;
                action.Start();
            }
            _action = action;
        }

        //瞬间到达
        public void RunMoveImmediately(Vector3 destPos)
        {
            Terminate();
            MoveActionImmediately action = new MoveActionImmediately(destPos);
            action.Owner = _owner;
            action.Start();
        }

        //入队
        public void PushMove(int dueFrame, Vector3 destPos)
        {
            MoveAction action = new MoveAction(dueFrame, destPos);
            action.Owner = _owner;
            AddAction(action);
        }

        //入队-延迟移动
        public void PushMove(int delayFrame, int dueFrame, Vector3 destPos)
        {
            // The two AddAction calls keep their order: the EmptyAction sized by delayFrame goes
            // in ahead of the move, so the move sits behind the delay in the queue.
            Action deay_action = new EmptyAction(delayFrame);
            AddAction(deay_action);

            MoveAction action = new MoveAction(dueFrame, destPos);
            action.Owner = _owner;
            AddAction(action);
        }

        /// <summary>
        /// This queued action ends once moveProgress is null or reports IsCompleted, not after a
        /// fixed frame count.
        /// </summary>
        public void PushMove(IMoveProgress moveProgress, Vector3 beginPos, Vector3 destPos)
        {
            MoveActionInProgress action = new MoveActionInProgress(moveProgress, beginPos, destPos);
            action.Owner = _owner;
            AddAction(action);
        }

        //入队-瞬间到达
        public void PushMoveImmediately(Vector3 destPos)
        {
            MoveActionImmediately action = new MoveActionImmediately(destPos);
            action.Owner = _owner;
            AddAction(action);
        }

        //动画
        public void RunAnim(string animName, bool loop = true, Action<string> evtHandle = null)
        {
            // Unlike PushAnim, loop defaults to true here, so RunAnim(name) plays a looping
            // animation.
            Terminate();
            SpineAnimAction action = new SpineAnimAction(animName, loop, evtHandle);
            if (action != null)
            {
                action.Owner = _owner;
                action.Start();
            }
            _action = action;
        }

        //入队
        public void PushAnim(string animName, bool loop, Action<string> evtHandle = null)
        {
            SpineAnimAction action = new SpineAnimAction(animName, loop, evtHandle);
            action.Owner = _owner;
            AddAction(action);
        }


        //dotween动画
        public void RunDoTweenAnim(Vector3 destPos, int dueFrame, DG.Tweening.Ease ease)
        {
            Terminate();
            DoTweenAnimAction action = new DoTweenAnimAction(destPos, dueFrame, ease);
            if (action != null)
            {
                action.Owner = _owner;
                action.Start();
            }
            _action = action;
        }
        /// <summary>
        /// dotween动画(使用AnimationCurve)
        /// </summary>
        public void RunDoTweenAnim(Vector3 destPos, int dueFrame, AnimationCurve animationCurve)
        {
            Terminate();
            // This constructor leaves the ease Unset, so the curve alone decides playback; a null
            // curve plays nothing, and the action's end check is true at once.
            DoTweenAnimAction action = new DoTweenAnimAction(destPos, dueFrame, animationCurve);
            if (action != null)
            {
                action.Owner = _owner;
                action.Start();
            }
            _action = action;
        }

        //入队
        public void PushDoTweenAnim(Vector3 destPos, int dueFrame, DG.Tweening.Ease ease)
        {
            DoTweenAnimAction action = new DoTweenAnimAction(destPos, dueFrame, ease);
            action.Owner = _owner;
            AddAction(action);
        }


        //入队
        public void PushDoTweenAnim(Vector3 destPos, int dueFrame, AnimationCurve animationCurve)
        {
            DoTweenAnimAction action = new DoTweenAnimAction(destPos, dueFrame, animationCurve);
            action.Owner = _owner;
            AddAction(action);
        }
    }
}
