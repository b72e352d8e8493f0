/*
 * Gives board display objects lazily created movement, animation and DOTween helpers, plus action
 * queues that compete for the move and animation channels. MoveAction and MoveActionImmediately
 * are queue steps that pass a target position to their Owner's MoveController, either by a due
 * frame or at once. On Start the object registers its MoveController's Tick with FrameSchedule. On
 * destroy it destroys all queues, unregisters the tick, destroys the controllers and resets sort
 * orders.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Common;
using Animancer;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// Owner must be set before Start runs, since Start reaches the move controller through it.
    /// </summary>
    public class MoveAction : FrameDueAction
    {
        public DisplayObject Owner;
        Vector3 _destPos;

        public MoveAction(int dueFrame, Vector3 destPos)
        {
            _dueFrame = dueFrame;
            _destPos = destPos;
        }

        public override void Start()
        {
            Owner.MoveController.MoveTo(_dueFrame, _destPos);
        }

        public override void Terminate()
        {
        }
    }

    public class MoveActionImmediately: Action
    {
        public DisplayObject Owner;
        Vector3 _destPos;

        public MoveActionImmediately(Vector3 destPos)
        {
            _destPos = destPos;
        }

        public override void Start()
        {
            Owner.MoveController.ImmediatelyMoveTo(_destPos);
        }

        public override void Terminate()
        {
        }
    }

    public abstract class DisplayObject : MonoBehaviour
    {
        MoveController _moveController;
        /// <summary>
        /// Created on first access and bound to this object's transform; later calls return the
        /// same controller.
        /// </summary>
        public MoveController MoveController
        {
            get
            {
                if(_moveController == null)
                {
                    _moveController = new MoveController();
                    _moveController.Transform = transform;
                }
                return _moveController;
            }
        }

        AnimController _animController;
        public AnimController AnimController
        {
            get
            {
                if(_animController == null)
                {
                    _animController = new AnimController(gameObject);
                }
                return _animController;
            }
        }
         
        DoTweenAnimController _doTweenAnimController;
        public DoTweenAnimController DoTweenAnimController
        {
            get
            {
                if(_doTweenAnimController == null)
                {
                    _doTweenAnimController = new DoTweenAnimController(transform);
                }
                return _doTweenAnimController;
            }
        }

        LinkedList<ActionQueue> _actionQueues = new LinkedList<ActionQueue>();
        /// <summary>
        /// A new queue evicts every existing queue that claims a channel it also claims; each
        /// evicted queue is destroyed with Destroy(false) and removed from the list. A queue
        /// claiming neither channel evicts nothing. Example: an existing move-only queue survives a
        /// new anim-only queue.
        /// </summary>
        public DisplayObjectActionQueue AccquireActionQueue(bool occupyMove = true, bool occupyAnim = true)
        {
            DisplayObjectActionQueue queue = new DisplayObjectActionQueue(this, occupyMove, occupyAnim);
            if(occupyMove)
            {
                var node = _actionQueues.First;
                while(node != null)
                {
                    // Next is saved before removal so the walk can continue after the current node
                    // leaves the list.
                    var nextNode = node.Next;
                    var actionQueue = node.Value as DisplayObjectActionQueue;
                    if(actionQueue.OccupyMove)
                    {
                        //强制执行了行为逻辑动画，需要取消已有队列
                        actionQueue.Destroy(false);
                        _actionQueues.RemoveNode(actionQueue);
                    }
                    node = nextNode;
                }
            }

            if(occupyAnim)
            {
                var node = _actionQueues.First;
                while(node != null)
                {
                    var nextNode = node.Next;
                    var actionQueue = node.Value as DisplayObjectActionQueue;
                    if(actionQueue.OccupyAnim)
                    {
                        actionQueue.Destroy(false);
                        _actionQueues.RemoveNode(actionQueue);
                    }
                    node = nextNode;
                }
            }

            queue.Initialize();
            _actionQueues.AddNode(queue);

            return queue;
        }

        /// <summary>
        /// Destroys every queue, then empties the list in one step.
        /// </summary>
        public void ClearActionQueue()
        {
            var node = _actionQueues.First;
            while(node != null)
            {
                node.Value.Destroy(false);
                node = node.Next;
            }
            _actionQueues.Clear();
        }

        IFrameActionIndex _moveControllerIdx;
        void Start()
        {
            // MoveController.Tick is run by FrameSchedule until OnDestroy removes it by this
            // index.
            _moveControllerIdx = FrameSchedule.Inst.RegisterDisplayAction(MoveController.Tick);
            OnStart();
        }

        public abstract void OnStart();

        protected void OnDestroy()
        {
            ClearActionQueue();
            FrameSchedule.Inst.RemoveAction(_moveControllerIdx);
            if(_moveController != null)
            {
                _moveController.Destroy();
            }
            if(_animController != null)
            {
                _animController.Destroy();
            }
            // Puts the renderers back to their recorded rank orders.
            SetLayer(0);
        }

        Dictionary<Renderer, int> initialLayers;
        /// <summary>
        /// On the first call, every child renderer, inactive ones too, is ranked by its current
        /// sortingOrder and the rank is stored. Each call then sets sortingOrder to rank plus
        /// layer. Example: orders 5, 10, 20 rank 0, 1, 2, and SetLayer(100) gives 100, 101, 102.
        /// </summary>
        public virtual void SetLayer(int layer, string sortingLayerName = null)
        {
            //由于animancer改了renderer的sortingOrder，因此每次设置layer的时候，需要能够恢复成初始值
            if (initialLayers == null)
            {
                var renderers = base.GetComponentsInChildren<Renderer>(true);
                if (renderers != null && renderers.Length > 0)
                {
                    List<Renderer> rendererList = new List<Renderer>(renderers);
                    rendererList.Sort((x, y) => {
                        return x.sortingOrder - y.sortingOrder;
                    });

                    initialLayers = new Dictionary<Renderer, int>();
                    for (int i = 0; i < rendererList.Count; ++i)
                    {
                        initialLayers.Add(rendererList[i], i);//记录初始之间的前后关系
                    }
                }
            }

            // With no renderers, initialLayers stays null, so the next call scans the children
            // again.
            if (initialLayers == null)
                return;

            foreach (var kv in initialLayers)
            {
                // Destroyed renderers compare equal to null in Unity and are skipped.
                if (kv.Key != null)
                {
                    kv.Key.sortingOrder = kv.Value + layer;
                    if (!string.IsNullOrEmpty(sortingLayerName))
                    {
                        kv.Key.sortingLayerName = sortingLayerName;
                    }
                }
            }
        }
    }
}
