/*
 * Runs a chain of actions in push order, with one timed action at a time. An action that is not a
 * DueAction is only started when reached. A DueAction becomes the current action and holds back
 * the rest until its CheckEndEveryFrame reports the end. FixedUpdate advances the queue and ticks
 * the current action unless it asks to run in Update, in which case the display Update ticks it
 * instead. When nothing is current or queued and DestroyOnExcutedActions is set, the queue
 * unregisters both callbacks and removes itself from its linked list.
 */
namespace SelbeRix.Match3.Display {
    using System.Collections.Generic;

    public class ActionQueue : ILinkedListNode<ActionQueue> {
        protected Queue<Action> _queuedActions;
        protected Action _action;
        /// <summary>
        /// Handles from the frame schedule; they are nulled once removed so a second Destroy skips
        /// them.
        /// </summary>
        private IFrameActionIndex _fixedUpdateIdx;
        private IFrameActionIndex _udpateIdx;

        public ActionQueue()
        {
            this.DestroyOnExcutedActions = true;
            this._queuedActions = new Queue<Action>();
            this._action = null;
        }

        public LinkedListNode<ActionQueue> Node { get; set; }
        public LinkedListNode<ActionQueue> NodeEx { get; set; }
        public bool DestroyOnExcutedActions { get; set; }

        /// <summary>
        /// Until this registers the callbacks nothing advances: a DueAction started by AddAction is
        /// never ticked and queued actions never start.
        /// </summary>
        public void Initialize()
        {
            this._fixedUpdateIdx = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, FixedUpdate, -1);
            this._udpateIdx = FrameSchedule.Inst.RegisterDisplayAction(Update);
        }

        /// <summary>
        /// Current and queued actions are terminated before the callbacks are unregistered. List
        /// removal happens only when asked for and while the node still belongs to a list.
        /// </summary>
        public void Destroy(bool removeFromList = false)
        {
            this.Terminate();
            if (this._fixedUpdateIdx != null) {
                this._fixedUpdateIdx.Remove();
                this._fixedUpdateIdx = null;
            }
            if (this._udpateIdx != null) {
                this._udpateIdx.Remove();
                this._udpateIdx = null;
            }
            if (this.Node != null && removeFromList && this.Node.List != null) {
                this.Node.List.Remove(this.Node);
            }
        }

        public void PushAction(Action action) { this.AddAction(action); }

        public void PushAction(System.Action callback) {
            Action act = new CallbackAction(callback);
            this.AddAction(act);
        }

        public void PushAction(int dueFrame, System.Action<int, int> callback) {
            Action act = new CallbackDueAction(dueFrame, callback);
            this.AddAction(act);
        }

        /// <summary>
        /// Builds the same CallbackDueAction as the int overload but with a float-pair callback;
        /// the action's own RunInUpdate decides which frame loop ticks it.
        /// </summary>
        public void PushActionRunInUpdate(int dueFrame, System.Action<float, float> callback) {
            Action act = new CallbackDueAction(dueFrame, callback);
            this.AddAction(act);
        }

        /// <summary>
        /// The EmptyAction goes in first, so the given action waits behind it in the queue.
        /// </summary>
        public void PushDelayAction(int delayFrame, Action action) {
            Action act = new EmptyAction(delayFrame);
            this.AddAction(act);
            this.AddAction(action);
        }

        public void PushDelayAction(int delayFrame, System.Action callback) {
            Action act1 = new EmptyAction(delayFrame);
            this.AddAction(act1);
            Action act2 = new CallbackAction(callback);
            this.AddAction(act2);
        }

        public void PushDelayAction(int delayFrame, int dueFrame, System.Action<int, int> callback) {
            Action act1 = new EmptyAction(delayFrame);
            this.AddAction(act1);
            Action act2 = new CallbackDueAction(dueFrame, callback);
            this.AddAction(act2);
        }

        public void PushDelayActionRunInUpdate(int delayFrame, int dueFrame, System.Action<float, float> callback) {
            Action act1 = new EmptyAction(delayFrame);
            this.AddAction(act1);
            Action act2 = new CallbackDueAction(dueFrame, callback);
            this.AddAction(act2);
        }

        public void PushEmpty(int dueFrame) {
            Action act = new EmptyAction(dueFrame);
            this.AddAction(act);
        }

        /// <summary>
        /// With nothing running or queued, the new action starts immediately and becomes current only if it
        /// is a DueAction. An instant action pushed while a DueAction runs waits in the queue until
        /// it ends.
        /// </summary>
        protected void AddAction(Action action) {
            if (this._action == null && this._queuedActions.Count == 0) {
                action.Start();
                if (action is DueAction) {
                    this._action = action;
                }
            }
            else {
                // Queued actions are started later by FixedUpdate, in the order they were pushed.
                this._queuedActions.Enqueue(action);
            }
        }

        public void Terminate() {
            if (_action != null) {
                _action.Terminate();
                this._action = null;
            }
            // Queued actions get Terminate even though none of them was started.
            while (_queuedActions.Count > 0) {
                Action action = _queuedActions.Dequeue();
                action.Terminate();
            }
        }

        public void FixedUpdate()
        {
            // Starts queued actions in order until one is a DueAction. Example: for a queue of
            // callback A, callback B, due C and callback D, A and B start in this step, C becomes
            // current and D waits for C to end.
            if (_action == null)
            {
                while (_queuedActions.Count > 0)
                {
                    Action action = _queuedActions.Dequeue();
                    action.Start();
                    if (action is DueAction)
                    {
                        this._action = action;
                        break;
                    }
                }
                if (_action == null && this.DestroyOnExcutedActions)
                {
                    Destroy(true);
                }
            }
            DueAction dueAct = this._action as DueAction;
            if (dueAct != null) {
                // The end check runs every fixed step whichever loop ticks the action. Clearing
                // _action lets the next fixed step start the following queued action.
                if (!dueAct.RunInUpdate()) {
                    dueAct.Update();
                }
                if (dueAct.CheckEndEveryFrame())
                {
                    this._action = null;
                }
            }
            else {
                _action = null;
            }
        }

        public void Update() {
            // _action is only ever assigned DueActions, in AddAction and FixedUpdate, so the cast
            // here yields one.
            if (this._action != null) {
                DueAction dueAct = this._action as DueAction;
                if (dueAct.RunInUpdate()) {
                    dueAct.Update();
                }
            }
        }


    }
}
