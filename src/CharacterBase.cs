/*
 * Runs one map character: it walks grid paths found by PathFindingTool, turns its model smoothly
 * toward its heading, shows speech bubbles through the UI manager, and plays idle and tap actions
 * chosen by CharActionManager. Each frame Update advances movement, then rotation, then the
 * idle-action timer, then recomputes draw depth with SetLayer. The CharacterManager singleton
 * holds the one character that currently owns a bubble and the one that runs a behaviour tree, and
 * every character checks and clears these two slots. A grid cell is claimed by setting available
 * to false while the character stands on it, and released when it starts moving or is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using IxneLix.MetaGame;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class CharacterBase : MonoBehaviour
    {
        public int Id;
        public string Name;
        /// <summary>
        /// Units per second toward the next path cell. Start multiplies this by the animation
        /// controller's walk speed, so a value changed after Start does not get that scaling.
        /// </summary>
        public float MoveSpeed = 1;

        /// <summary>
        /// True while following navPath. Move sets it, and DoMove clears it once the node pointer
        /// runs past the last cell.
        /// </summary>
        private bool navgation;
        public bool IsNavgation { get { return navgation; } }
        private bool bubble;
        public bool IsBubble { get { return bubble; } }
        /// <summary>
        /// Set by the CharacterRendererCtrl visibility callbacks. Idle auto-actions only count time
        /// while this is true.
        /// </summary>
        private bool isRendering;
        public bool IsRendering { get { return isRendering; } }
        /// <summary>
        /// underBT and currentBt are set when this character starts a behaviour tree.
        /// EndBehaviourTree clears them only for a finish event whose tree id matches currentBt.
        /// </summary>
        private bool underBT;
        public bool UnderBT { get { return underBT; } }
        private int currentBt;
        private ECharacterState state;
        public ECharacterState State { get { return state; } }

        /// <summary>
        /// Pitch in degrees that is combined with every facing rotation through _pitchQuat, so the
        /// model always leans by this amount.
        /// </summary>
        public const float CharacterPitch = -25;
        /// <summary>
        /// SetLayer puts the Layer child at this local z before raising it above any overlapping
        /// colliders.
        /// </summary>
        private const int MaxPosZ = -2000;
        public Quaternion quaternion
        {
            get { return model.rotation; }
        }

        /// <summary>
        /// Seconds spent visible and idle. It is reset on becoming invisible, while the camera is
        /// locked, when an auto action fires, and when an interrupt starts.
        /// </summary>
        private float renderingTime;

        private PBCharacterData data;

        private Renderer renderer;
        private BoxCollider2D boxCollider;
        private AnimationController animController;
        private CharActionManager actionMgr;
        private Transform layer;
        private Transform model;
        /// <summary>
        /// Heading on the XY plane with z = 0, kept normalised. DoTurn steers the model toward it
        /// each frame.
        /// </summary>
        private Vector3 _dir;
        private Quaternion _pitchQuat;
        public Transform bubblePos;
        /// <summary>
        /// Node of navPath currently being walked toward. When it is null while navgation is true,
        /// the next DoMove treats the walk as finished.
        /// </summary>
        private LinkedListNode<GridElement> currentNavNode;
        private LinkedList<GridElement> navPath;
        /// <summary>
        /// Cell this character has marked unavailable; it is released before a new path search and
        /// when the component is disabled.
        /// </summary>
        private GridElement currentGrid;

        /// <summary>
        /// These handles let a newer greet or interrupt stop the pending coroutine first, so only
        /// the latest one runs.
        /// </summary>
        private IEnumerator closeBubbleCoroutine;
        private IEnumerator InterruptActionsCoroutine;

        void Awake()
        {

            animController = gameObject.AddComponent<AnimationController>();
            renderer = GetComponentInChildren<Renderer>();
            boxCollider = GetComponentInChildren<BoxCollider2D>();

            // Only active children are searched, so the prefab must have an active
            // SkinnedMeshRenderer. The visibility hooks attached to it are what drive isRendering.
            SkinnedMeshRenderer skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>(false);
            skinnedMeshRenderer.gameObject.AddComponent<CharacterRendererCtrl>().RegisterCallback(OnVisible, OnInvisible);

            _dir = transform.forward;
            navgation = false;
            currentNavNode = null;
            navPath = null;

            // The prefab must have children named BubblePos and Layer. Layer is shifted in z by
            // SetLayer, and its first child is the model that Turn and DoTurn rotate.
            bubblePos = transform.Find("BubblePos");
            layer = transform.Find("Layer");
            model = layer.GetChild(0);
            _pitchQuat = Quaternion.Euler(CharacterPitch, 0, 0);

            InitInputEvent();
        }

        void OnDestroy()
        {
            // Removes the bubble-follow callback so the camera stops calling into this character
            // after it is destroyed.
            CameraController.UnregisterMoveCallback(SetBubblePos);
        }

        void Start()
        {

            // Sets draw depth once before the first frame, because Update only does it when a
            // camera exists.
            SetLayer();
            MoveSpeed *= animController.GetWalkSpeed();
        }

        /// <summary>
        /// Without an action node actionMgr stays null, and SetRandomPos, Greet, DoAutoAction and
        /// TappedAction then all return at once.
        /// </summary>
        public void RegisterAIConfig(TaskLogic.CharacterNode node)
        {
            if( node.m_actionNode == null )
            {
                return;
            }
            actionMgr = new CharActionManager(node, this);
        }

        public void SetRandomPos()
        {

            if(actionMgr == null )
            {
                return;
            }

            // Places the character on a point supplied by the action manager. SetPosition also
            // claims the grid cell under it.
            Vector3 pos = actionMgr.GetNavPoint();
            SetPosition(pos);
        }

        public void InitInputEvent()
        {
            // Taps on the child trigger are routed to TappedAction. Without a CharacterTrigger
            // child, the character cannot be tapped.
            CharacterTrigger trigger = GetComponentInChildren<CharacterTrigger>();
            if( trigger )
            {
                trigger.RegisterCallback(TappedAction);
            }
        }

        public void ShowBubble(int type, string content, string bgName, bool TalkAnim)
        {
            // Only one bubble may be shown at a time. Closing the current owner's bubble normally
            // clears the manager slot through CloseBubble.
            if( MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter != null )
            {
                MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter.CloseBubble();
            }
            // The slot can still hold another character when that character's CloseBubble returned
            // early because its bubble flag was already false. In that case this bubble is not
            // shown.
            if( MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter != null
                && MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter != this )
            {

                return;
            }

            bubble = true;
            MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter = this;

            if( TalkAnim && !navgation )
            {
                animController.PlayTalkAnim();
            }
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIBubble>("p_bubblePanel").ShowBubble((UIBubble.BubbleType)type, content, "1");

            // An inactive GameObject cannot start coroutines, so the delayed registration then
            // runs on the CharacterManager instead.
            if( this.gameObject != null && this.gameObject.activeSelf )
            {
                StartCoroutine(BubbleMoveCoroutine());
            }
            else
            {
                MonoBehaviourSingleton<CharacterManager>.instance.StartCoroutine(BubbleMoveCoroutine(false));
            }
        }

        public void CloseBubble()
        {
            // Makes the call idempotent: a second close, or a close without a bubble, does
            // nothing.
            if( !bubble )
            {
                return;
            }
            bubble = false;
            animController.EndTalkAnim();
            MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter = null;

            if( this.gameObject != null && this.gameObject.activeSelf )
            {
                StartCoroutine(BubbleMoveCoroutine(true));
            }
            else
            {
                MonoBehaviourSingleton<CharacterManager>.instance.StartCoroutine(BubbleMoveCoroutine(true));
            }

            UIBubble ui = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIBubble>("p_bubblePanel");
            if( ui != null )
            {
                ui.CloseBubble(null);
            }
        }

        private IEnumerator BubbleMoveCoroutine(bool unregister = false)
        {
            // Registration and unregistration both wait 0.1 s. A close that follows a show
            // therefore unregisters after that show's registration.
            yield return new WaitForSeconds(0.1f);
            if( unregister )
            {
                CameraController.UnregisterMoveCallback(SetBubblePos);
            }
            else
            {
                CameraController.RegisterMoveCallback(SetBubblePos);
            }

        }

        /// <summary>
        /// Camera-move callback: it converts the bubble anchor's world position to screen space so
        /// the UI bubble follows the character. If the anchor is missing, the bubble is closed
        /// instead.
        /// </summary>
        private void SetBubblePos()
        {
            if( bubblePos == null )
            {
                CloseBubble();
                return;
            }
            Vector3 tmp = CameraController.camera.WorldToScreenPoint(bubblePos.position);
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIBubble>("p_bubblePanel").SetBubblePos(tmp);

        }

        public void TurnToScreen(bool immediately = false)
        {
            // Aims at a point one unit below, so _dir becomes Vector3.down.
            Turn(transform.position + Vector3.down, immediately);
        }

        public void Turn(int pointId, bool immediately = false)
        {
            Transform point = MonoBehaviourSingleton<NavigationPointManager>.GetInstance().GetNavPoint(pointId);
            if( point != null )
            {
                Turn(point.position, immediately);
            }
        }
        public void Turn(Vector3 point, bool immediately = false)
        {

            // The heading is flattened to the XY plane and normalised. The turn itself is either
            // applied at once below or eased in over later frames by DoTurn.
            _dir = point - transform.position;
            _dir.z = 0;
            _dir.Normalize();
            // The Turn animation plays only when the new heading is more than 5 degrees from
            // Vector3.down; the comparison is not with the current facing.
            if( !immediately && Vector3.Angle(_dir, Vector3.down) > 5 )
            {
                PlayAnim("Turn");
            }
            if( immediately )
            {
                // Maps the 2D heading (x, y) to (x, 0, y) for LookRotation around world up. For
                // example, _dir (0, -1, 0) becomes (0, 0, -1), which looks along -z before the
                // pitch is applied.
                Vector3 tmp = _dir;
                tmp.z = tmp.y;
                tmp.y = 0;
                Quaternion rotate = Quaternion.LookRotation(tmp, Vector3.up);

                model.rotation = _pitchQuat * rotate;
            }
        }

        public void StopMove()
        {
            // Clearing the node makes the next DoMove finish the walk: it plays Idle, claims the
            // cell there and clears the path.
            if( navgation )
            {
                currentNavNode = null;
            }
            if( MapManager.gridContainer != null )
            {
                // Claims the cell under the current position at once, so other path searches avoid
                // it.
                currentGrid = MapManager.gridContainer.GetGridDataByPos(transform.position);
                currentGrid.available = false;
            }
        }

        public void Move(int pointId, string walkAnim = "Walk")
        {
            // Does nothing if the navigation point id is unknown.
            Transform point = MonoBehaviourSingleton<NavigationPointManager>.GetInstance().GetNavPoint(pointId);
            if( point != null )
            {
                Move(point.position, walkAnim);
            }
        }

        public void Move(Vector3 targetPos, string walkAnim = "Walk")
        {
            Move(transform.position, targetPos, walkAnim);
        }

        public void Move(Vector3 startPos, Vector3 endPos, string walkAnim = "Walk")
        {

            // Frees the occupied cell before searching, so that cell is not counted as blocked.
            if( currentGrid != null )
            {
                currentGrid.available = true;
            }
            PathFindingTool finder = new PathFindingTool(startPos, endPos, MapManager.gridContainer);
            // The result can be null when start and end share a cell, when either cell has no
            // available neighbour, or when no route exists.
            navPath = finder.GetPath();
            if( navPath != null )
            {
                navgation = true;

                currentNavNode = navPath.First;
                // An empty path leaves currentNavNode null, so the next DoMove ends the walk at
                // once.
                if( currentNavNode != null && animController != null )
                {
                    animController.PlayAnim(walkAnim);
                }
            }
            else
            {
                if( animController != null )
                {
                    animController.PlayAnim("Idle");
                }
                // No path was found, so the freed cell is claimed again.
                if( currentGrid != null )
                {
                    currentGrid.available = false;
                }
            }
        }

        public void RemoveLastNavPath()
        {
            // Drops the final cell, so the walk ends one cell earlier.
            if( navPath != null )
            {
                navPath.RemoveLast();
            }
        }

        public void PlayAnim(string name, Action callback = null)
        {
            animController.PlayAnim(name, callback);
        }

        private void DoMove()
        {
            if( navgation && navPath != null )
            {
                if( currentNavNode != null )
                {
                    // Movement is capped at MoveSpeed * deltaTime per frame. For example, at speed
                    // 2 and 0.016 s per frame the character covers 0.032 units. A cell counts as
                    // reached within 0.01 units of its pivot.
                    float distance = Vector3.Distance(transform.position, currentNavNode.Value.pivot);
                    if( distance > 0.01f )
                    {
                        transform.position = Vector3.MoveTowards(transform.position, currentNavNode.Value.pivot,
                            MoveSpeed * Time.deltaTime);
                        // Keeps the heading pointed at the current target so DoTurn rotates the
                        // model along the path.
                        _dir = currentNavNode.Value.pivot - transform.position;
                        _dir.z = 0;
                        _dir.Normalize();
                    }
                    else
                    {
                        currentNavNode = currentNavNode.Next;
                    }
                }
                else
                {
                    if( animController != null )
                    {
                        PlayAnim("Idle");
                    }
                    // Path finished: the cell at the arrival position is claimed, and navigation
                    // state is cleared.
                    currentGrid = MapManager.gridContainer.GetGridDataByPos(transform.position);
                    currentGrid.available = false;
                    navgation = false;
                    navPath = null;
                }
            }
        }

        private void DoTurn()
        {
            if( Vector3.zero != _dir )
            {
                Vector3 tmp = _dir;
                tmp.z = tmp.y;
                tmp.y = 0;
                if( tmp != Vector3.zero )
                {
                    Quaternion target = Quaternion.LookRotation(tmp, Vector3.up);
                    Quaternion pitchQuat = _pitchQuat * target;
                    // Each frame the model moves 10% of the remaining rotation toward the target,
                    // and stops once it is within 2 degrees. The fraction is per frame, not per
                    // second, so the turn is faster at higher frame rates.
                    if( Quaternion.Angle(model.rotation, pitchQuat) > 2 )
                    {
                        model.rotation = Quaternion.Lerp(model.rotation, pitchQuat, 0.1f);
                    }
                }

            }
        }
        void Update()
        {
            // Movement runs before turning, so DoTurn uses the heading DoMove just updated.
            DoMove();
            DoTurn();
            DoAutoAction();

            if( CameraController.camera )
            {
                SetLayer();
            }
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
            // Ends walking, the bubble and any behaviour tree. It also frees the occupied cell so
            // other characters can path through it.
            StopActions();
            if( currentGrid != null )
            {
                currentGrid.available = true;
            }
        }

        private void OnVisible()
        {
            isRendering = true;
        }

        private void OnInvisible()
        {
            isRendering = false;
            // Resets the idle timer, so the wait before an auto action starts over when the
            // character is seen again.
            renderingTime = 0;
        }

        public void Greet(CharActionManager.GetDialogueType type)
        {
            if( actionMgr == null )
            {
                return;
            }
            TaskLogic.AvailableDialogue greet = actionMgr.GetDialogue(type);
            if( greet == null )
            {
                LuaFramework.Util.LogError("greet is null");
                return;
            }
            // Shown as bubble type 0 without the talk animation. The dialogue's own animation, or
            // Hello when it has none, is played instead.
            ShowBubble(0, greet.m_Sentence, "1", false);
            if( !string.IsNullOrEmpty(greet.m_Anim) )
            {
                PlayAnim(greet.m_Anim);
            }
            else
            {
                PlayAnim("Hello");
            }

            TurnToScreen();

            // Greeting again restarts the 3-second auto-close instead of stacking closes.
            if( closeBubbleCoroutine != null )
            {
                StopCoroutine(closeBubbleCoroutine);
            }
            closeBubbleCoroutine = CloseGreetBubble();
            StartCoroutine(closeBubbleCoroutine);

        }

        private void DoBehaviourTree(int bt)
        {

            if( bt != 0 )
            {

                // Runs only once no other character holds the behaviour-tree slot. It claims the
                // slot and starts the task. Completion arrives either as the task's own callback,
                // wrapped as a synthetic E_Task_Finish event with parameters {0, bt}, or as a
                // global E_Task_Finish event.
                System.Action callback = () => {
                    MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter = this;

                    underBT = true;
                    currentBt = bt;
                    MonoBehaviourSingleton<TaskEventManager>.GetInstance()
                        .StartAction(0, bt, null, b => EndBehaviourTree(new ClientEvent((int)NetManagertoLua.GameEventID.E_Task_Finish, new object[] { 0, bt })));
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(
                        NetManagertoLua.GameEventID.E_Task_Finish, EndBehaviourTree);
                };

                // The current holder is interrupted first and runs this callback after it has
                // stopped. If that holder is inactive, InterruptAction returns without running the
                // callback, so no tree starts.
                if( MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter != null )
                {
                    MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter.InterruptAction(callback);
                }
                else
                {
                    callback();
                }
            }

        }

        private void EndBehaviourTree(ClientEvent evt)
        {
            // Parameter 1 is the tree id. A finish event for any other tree leaves this
            // character's state unchanged.
            int bt = evt.GetParameter<int>(1);
            if( UnderBT && currentBt == bt )
            {
                currentBt = 0;
                underBT = false;
                MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter = null;
            }
        }

        public void StopBehaviourTree()
        {
            if( UnderBT && currentBt != 0 )
            {
                // Only asks the task manager to end the tree. underBT is cleared later, when the
                // matching finish event arrives.
                MonoBehaviourSingleton<TaskEventManager>.GetInstance().EndTaskEvent(currentBt);
            }
        }

        IEnumerator CloseGreetBubble()
        {
            yield return new WaitForSeconds(3f);
            CloseBubble();
        }

        private void DoAutoAction()
        {
            if( actionMgr == null )
            {
                return;
            }
            // Idle time is counted only while visible and not walking, talking or running a tree.
            if( !isRendering || IsNavgation || IsBubble || UnderBT )
            {
                return;
            }

            if( CameraController.IsLock )
            {
                renderingTime = 0;
                return;
            }
            renderingTime += Time.deltaTime;
            // For example, with a waitTime of 5, a random action fires after 5 s of continuous
            // visible idleness, and the count then starts again from zero.
            if( renderingTime >= actionMgr.waitTime )
            {
                renderingTime = 0;
                Action(CharActionManager.GetActionType.Random);
            }
        }

        private void TappedAction()
        {
            if( actionMgr == null )
            {
                return;
            }
            // Taps are ignored while the camera is locked or when the action manager refuses a
            // tap.
            if( CameraController.IsLock || (!actionMgr.JudgeCouldTap() ) )
            {
                return;
            }

            InterruptAction(() => {
                Action(CharActionManager.GetActionType.Tap);
            });
        }

        public void InterruptAction(Action callback)
        {
            // Unity's overloaded null check also reports a destroyed object here.
            if( gameObject == null )
            {
                DebugWrapper.GetInstance().LogError(string.Format("{0} character was destroy", Id));
                return;
            }
            // On an inactive object the callback is dropped, because no coroutine can run to
            // deliver it.
            if( !gameObject.activeSelf )
            {
                return;
            }
            // A newer interrupt replaces a pending one, and the earlier callback is discarded.
            if( InterruptActionsCoroutine != null )
            {
                StopCoroutine(InterruptActionsCoroutine);
            }
            InterruptActionsCoroutine = WaitInterruptActions(callback);
            StartCoroutine(InterruptActionsCoroutine);
        }

        private void StopActions()
        {
            StopMove();
            CloseBubble();
            StopBehaviourTree();
        }

        private IEnumerator WaitInterruptActions(Action callback)
        {
            renderingTime = 0;
            // Waits frame by frame until all activity has stopped. Navigation clears on the next
            // DoMove, and the tree only clears when its finish event arrives, so this can wait for
            // many frames.
            if( IsNavgation || IsBubble || UnderBT )
            {
                StopActions();
                while( IsNavgation || IsBubble || UnderBT )
                {
                    yield return null;
                }
                PlayAnim("Idle");
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(
                    NetManagertoLua.GameEventID.E_Task_Finish, EndBehaviourTree);
            }
            // The callback runs even if nothing needed interrupting.
            if( callback != null )
            {
                callback();
            }

        }

        private void Action(CharActionManager.GetActionType type)
        {
            TaskLogic.ActionType action = actionMgr.GetAction(type);
            switch( action )
            {
                case TaskLogic.ActionType.Animation:
                    {
                        string anim = actionMgr.GetAnimation();
                        PlayAnim(anim);
                    }
                    break;
                case TaskLogic.ActionType.Dialogue:
                    switch( type )
                    {
                        case CharActionManager.GetActionType.Random:
                            // A random greeting is skipped while any character owns a bubble or a
                            // behaviour tree.
                            if( MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter != null ||
                                   MonoBehaviourSingleton<CharacterManager>.instance.CurrentBubbleCharacter != null )
                            {
                                return;
                            }
                            Greet(CharActionManager.GetDialogueType.Random);
                            break;
                        case CharActionManager.GetActionType.Tap:
                            // A tap greeting first interrupts whichever character runs a behaviour
                            // tree, then greets from that character's interrupt coroutine.
                            if( MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter != null )
                            {
                            MonoBehaviourSingleton<CharacterManager>.instance.CurrentBTCharacter.InterruptAction(() => {
                                Greet(CharActionManager.GetDialogueType.Tap);
                            });
                            }
                            else
                            {
                                Greet(CharActionManager.GetDialogueType.Tap);
                            }
                            break;
                    }
                    break;
                case TaskLogic.ActionType.Navigation:
                    Vector3 next = actionMgr.GetNavPoint();
                    // The Vector2 conversion ignores z, so targets within 0.1 units on the XY
                    // plane are treated as already reached.
                    if( Vector2.Distance(next, transform.position) < 0.1f )
                    {
                        return;
                    }
                    Move(next);
                    break;
                case TaskLogic.ActionType.BehaviorTree:
                    int bt = actionMgr.GetBehaviorTree();
                    if( bt != 0 )
                    {
                        DoBehaviourTree(bt);
                    }
                    break;
                default:
                    break;
            }
        }

        public void SetPosition(Vector2 pos)
        {
            // The Vector2 is widened with z = 0, which sets the root's world z to 0.
            transform.position = pos;

            if( currentGrid != null )
            {
                currentGrid.available = true;
            }

            // Releases the previous cell and claims the new one. MapManager.gridContainer must be
            // set before this is called.
            currentGrid = MapManager.gridContainer.GetGridDataByPos(pos);
            currentGrid.available = false;
        }

        private Collider2D[] colliders;
        public void SetLayer()
        {
            colliders = new Collider2D[5];
            ContactFilter2D filter = new ContactFilter2D();

            // Resets depth, then raises the Layer child to 2 above the largest z among the first 5
            // overlapping non-box colliders. For example, overlaps at z -10 and -5 leave it at -3,
            // whichever comes first. With no overlaps it stays at -2000.
            layer.localPosition = new Vector3(0, 0, MaxPosZ);
            if( boxCollider.OverlapCollider(filter, colliders) !=0 )
            {
                foreach(Collider2D collider in colliders )
                {
                    if( collider == null)
                    {
                        continue;
                    }
                    // Other characters' box colliders are skipped, so only non-box colliders
                    // affect depth.
                    if( (collider as BoxCollider2D) != null )
                    {
                        continue;
                    }

                    if(layer.localPosition.z > collider.transform.position.z )
                    {
                        continue;
                    }
                    layer.localPosition = new Vector3(0, 0, collider.transform.position.z + 2);
                }
            }
            colliders = null;
        }
    }
