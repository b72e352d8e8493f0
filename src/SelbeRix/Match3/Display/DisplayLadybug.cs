/*
 * Drives a ladybug chip's idle behaviour, its drop pose and its flight to a goal counter. A small
 * state machine, kept in _state, waits a random time while the board is stable and then plays
 * "idle_2". Presses, swaps, drops, swap tips and board-state events from the level's logic
 * delegate move it between states. Update fires the idle animation, and FixedUpdate counts down
 * the quick-press window. OnStart must run so that the event subscriptions exist. When collected,
 * the ladybug spawns a copy on the canvas that takes off, pauses, flies along a configured path
 * and lands, and only then calls the base collect.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.UI;
using SelbeRix.UI.Controller;
using Spine.Unity;
using SelbeRix.Match3.Data;
using Spine;
using lib.GuideAlert;

namespace SelbeRix.Match3.Display
{
    public class DisplayLadybug : DisplayChip
    {
        /// <summary>
        /// Timing means a wait for the idle animation is running. PlayingAnimation blocks that wait
        /// until the animation ends. Fall lets the drop animation pause at its marker. Move is set
        /// by a swap, and TipsForMatch by a swap tip; neither restarts the timer.
        /// </summary>
        private enum EState
        {
            None,
            Timing,
            TipsForMatch,
            PlayingAnimation,
            Fall,
            Move
        }

        private EState _state;
        /// <summary>
        /// Real-time instant (realtimeSinceStartup), unaffected by time scale, at which Update
        /// plays "idle_2".
        /// </summary>
        private float _endTime;
        /// <summary>
        /// Remaining fixed-update frames in which a second press counts as a quick double press; 0
        /// means no press is pending.
        /// </summary>
        private int _endFrame;
        /// <summary>
        /// Selects the shorter gap between animations instead of the first no-operation wait; it is
        /// reset whenever the board becomes stable.
        /// </summary>
        private bool _isAnimated;

        public override void OnLoadGameInstanceCompleted()
        {
            base.OnLoadGameInstanceCompleted();
            //设置瓢虫的Shader来防止瓢虫显示在动态遮罩上
            if (SpineObject != null)
            {
                // The shader name is compared first so that the material is only reassigned when
                // needed. Reading Renderer.material gives this renderer its own material instance.
                if (SpineObject.GetComponent<Renderer>().material.shader.name != "Custom/WorldClip/Fade")
                    SpineObject.GetComponent<Renderer>().material.shader = Shader.Find("Custom/WorldClip/Fade");
            }
        }

        protected override void OnSpawn()
        {
            var actionQueue = AccquireActionQueue();
            actionQueue.RunAnim("idle_1");
            base.OnSpawn();
        }

        public override void OnStart()
        {
            if (SpineObject != null)
            {
                // Offsets the skeleton inside the chip; OnCollect applies the same offset to its
                // flying copy so that the two line up.
                SpineObject.transform.localPosition = new Vector3(Match3Config.offsetOfLadybug.x, Match3Config.offsetOfLadybug.y, 0f);
            }

            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnChessboardStableStateEnter += OnChessboardStableStateEnter;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnWaitStateExit += OnWaitStateExit;
        }

        private void OnChessboardStableStateEnter()
        {
            // Every new stable phase starts with the longer no-operation wait, not the interval
            // between animations.
            _isAnimated = false;
            StartTimer();
        }

        public void WhenSwapTipStart()
        {
            _state = EState.TipsForMatch;
            if (_state == EState.Timing)
                StopTimer();

            StopSpineAnimation();
        }

        public void WhenSwapTipComplete()
        {
            if (SingletonDestroyOnLoad<FSMManager>.Inst.IsChessboardStable)
                PlaySpineAnimationWithTimer("idle_2", false);
        }

        protected override void OnPress(Vector2 pos, int? idx)
        {
            // A first press opens the quick-press window, for example 0.3 / 0.02 = 15 fixed
            // frames. A second press inside that window plays "tap" and restarts the timer when it
            // ends. Presses while the board is unstable, or outside Timing, are ignored.
            if (SingletonDestroyOnLoad<FSMManager>.Inst.IsChessboardStable && _state == EState.Timing)
            {
                if (_endFrame > 0)
                {
                    _endFrame = 0;
                    PlaySpineAnimationWithTimer("tap", true);
                }
                else
                {
                    _endFrame = (int)(Match3Config.intervalOfPressQuickly / Time.fixedDeltaTime);
                }
            }
        }

        protected override void OnSwap(Vector2 from, Vector2 to, bool successful)
        {
            // Moving out of Timing stops Update from firing the idle animation during the swap.
            _state = EState.Move;
        }

        protected override void OnSwapEnd(Vector2 from, Vector2 to, bool successful)
        {
            // Only a failed swap reacts, by playing "tap" and then restarting the timer.
            if (!successful)
                PlaySpineAnimationWithTimer("tap", true);
        }

        private TrackEntry _falledTrackEntry;
        protected override void OnDrop(Vector2 from, Vector2 to)
        {
            _state = EState.Fall;
            // The drop animation freezes at its "falld_pause" event while the ladybug is still
            // falling, and OnDropEnd resumes it.
            _falledTrackEntry = PlaySpineAnimation("falld", false);
            if (_falledTrackEntry != null)
            {
                _falledTrackEntry.Event += (trackEntry, e) =>
                {
                    if (e.data.name == "falld_pause" && _state == EState.Fall && _falledTrackEntry != null)
                    {
                        _falledTrackEntry.TimeScale = 0f;
                    }
                };
            }

            // The tilt is the angle between the fall direction and the vertical, folded into 0 to
            // 90 degrees, and signed by horizontal direction. A straight fall (0,-1) gives 180,
            // which folds to 0, so there is no tilt. A fall down and to the right (0.71,-0.71)
            // gives 135, which folds to 45. Cross(up, dir).z equals -dir.x, so a fall down and to
            // the left gives -45.
            var direction = (to - from).normalized;
            var angle = Vector2.Angle(Vector2.up, direction);
            angle = Mathf.Floor(angle);
            var dot = Vector2.Dot(Vector2.up, direction);
            angle = dot < 0 ? 180f - angle : angle;
            var c = Vector3.Cross(Vector3.up, direction);
            if (c.z > 0)
            {
                angle = -angle;
            }

            // Rotates about the z axis over the same duration as a successful swap; OnDropEnd
            // rotates back to zero.
            transform.DORotate(Vector3.forward * angle, Match3Config.SuccessSwapFrame * Time.fixedDeltaTime);
        }

        protected override void OnDropEnd()
        {
            // Resumes the paused drop animation and straightens the ladybug, but only if the drop
            // started while falling.
            if (_state == EState.Fall && _falledTrackEntry != null)
            {
                _falledTrackEntry.TimeScale = 1f;
                _falledTrackEntry = null;
                transform.DORotate(Vector3.zero, Match3Config.SuccessSwapFrame * Time.fixedDeltaTime);
            }
        }

        protected override void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete)
        {
            // The lengths of the take-off and loop animations are read from this chip's own
            // skeleton. If either animation is missing, nothing is spawned and the base collect is
            // not called.
            var animation = GetAnimationByName("fly_start");
            if (animation == null)
                return;

            var startTime = animation.Duration;

            animation = GetAnimationByName("fly_loop");
            if (animation == null)
                return;

            var loopTime = animation.Duration;
            var chip = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);
            var resource = ChipOwner.Data.grade_resource[0];
            // The flying copy uses the first grade resource and the show layer of the collected
            // chip's data.
            var gameInstance = SingletonDestroyOnLoad<Spawner>.Inst.SpawnToCanvas(resource, transform.position, (int)chip.show_layer);
            if (gameInstance == null)
                return;

            if (gameInstance.MyDisplayChip == null)
            {
                SingletonDestroyOnLoad<Spawner>.Inst.BindDisplayChip(gameInstance);
            }

            var spineTransform = gameInstance.MyDisplayChip.SpineObject.transform;
            if (spineTransform == null)
                return;

            // Any running tweens on the copy are killed before the take-off tween is built.
            gameInstance.RootTransform.DOKill();
            gameInstance.FirstObject.transform.DOKill();
            var seq = DOTween.Sequence();
            var offset = (Vector3)(Match3Config.offsetOfLadybug);
            // Applies the ladybug offset to the root and zeroes the skeleton's local position, so
            // the copy starts where the board ladybug appears.
            gameInstance.RootTransform.position += offset;
            spineTransform.localPosition = Vector3.zero;
            // Rises by heightOfStartFlying with an OutBack ease over the take-off animation's
            // length. Scaling runs in parallel from time 0.
            var move = gameInstance.RootTransform.DOMove(gameInstance.RootTransform.position + Vector3.up * Match3Config.heightOfStartFlying, startTime).SetEase(Ease.OutBack);
            seq.Append(move);
            var scale = gameInstance.RootTransform.DOScale((Match3Config.scaleOfLadybug), startTime).SetEase(Ease.Linear);
            seq.Insert(0, scale);
            var t = gameInstance.MyDisplayChip.PlaySpineAnimation("fly_start", false);
            if (t == null)
            {
                return;
            }

            t.Complete += (TrackEntry trackEntry) =>
            {
                gameInstance.MyDisplayChip.PlaySpineAnimation("fly_loop", true);
            };

            // After the take-off, the sequence holds for durationOfStay before the path flight
            // begins.
            seq.AppendInterval(Match3Config.durationOfStay);

            // Path settings are chosen by the chip's area index, which must exist in the table.
            var pathOfLadybug = Match3Config.ladybugPathAreas[ChipOwner.RealArea];
            var pathConfig = new FlyingPathAnim.FlyingPathConfig();
            // FromPos is taken now, before the rise tween has moved the root.
            pathConfig.FromPos = gameInstance.RootTransform.position;
            pathConfig.TargetPos = to;
            // The duration is the largest of the loop length, the area minimum, and distance times
            // initSpeed. For example, a loop length of 0.5, a minimum of 0.8 and a distance of 4
            // at 0.3 give 1.2.
            pathConfig.DuringTime = Mathf.Max(loopTime, pathOfLadybug.minimumDuring);
            pathConfig.DuringTime = Mathf.Max(Vector2.Distance(gameInstance.MyDisplayChip.SpineObject.transform.position, to) * pathOfLadybug.initSpeed, pathConfig.DuringTime);
            // The angle is measured from the right axis to the vector pointing from the target to
            // the ladybug, so it ranges from 0 to 180 and angle/90 ranges from 0 to 2.
            var angle = Vector3.Angle(Vector3.right, (gameInstance.MyDisplayChip.SpineObject.transform.position - to).normalized);
            pathConfig.DuringTime += (angle / 90f) * (pathOfLadybug.factorBasedOnHeight) * (1f) * pathOfLadybug.initSpeed;    // 0表示angle:0~90时  factorBasedOnHeight相当于因高度而增加的系数
            pathConfig.InitAngle = pathOfLadybug.initAngle;
            pathConfig.OffsetAngle = pathOfLadybug.offsetAngle;
            pathConfig.FieldOfView = pathOfLadybug.targetAngleRange;
            pathConfig.PathAngleStep = pathOfLadybug.deltaRotation;
            pathConfig.PathPointStep = pathOfLadybug.deltaPoint;
            // The path flight only starts once the take-off, scaling and hold have all finished.
            seq.onComplete = () =>
            {
                FlyingPathAnim.FlyToTarget(gameInstance.RootTransform, pathConfig, true,
                    pathOfLadybug.speedCurve, null, () =>
                    {
                        // One callback switches the copy back to the "Sprites/Default" shader, and
                        // only when it is not already set.
                        if (gameInstance.MyDisplayChip.SpineObject.GetComponent<Renderer>().material.shader.name != "Sprites/Default")
                            gameInstance.MyDisplayChip.SpineObject.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
                    }, () =>
                        {
                            // The final callback plays "fly_end". When it finishes, the copy is
                            // destroyed, the collect sound plays, and the base collect runs with
                            // the original arguments.
                            var flyEndEntry = gameInstance.MyDisplayChip.PlaySpineAnimation("fly_end", false);
                            flyEndEntry.Complete += (trackEntry) =>
                            {
                                SingletonDestroyOnLoad<Spawner>.Inst.Destroy(gameInstance);
                                LuaFramework.Util.PlayEffSound("level_collect_goal");
                                base.OnCollect(chipId, to, onComplete);
                            };
                        });
            };
        }

        private void OnWaitStateExit()
        {
            // Leaving the wait state cancels both the timer state and any pending quick-press
            // window.
            _state = EState.None;
            _endFrame = 0;
        }

        private void StartTimer()
        {
            _state = EState.Timing;
            _endTime = Time.realtimeSinceStartup;
            // For example, with noOperatingTime of 5 and randomRangeOfLadybug of 2, the idle
            // animation fires 5 to 7 seconds after the board becomes stable.
            _endTime += _isAnimated ? (Match3Config.intervalBetweenLadybugAnimations) : (Match3Config.noOperatingTime);
            _endTime += UnityEngine.Random.Range(0f, Match3Config.randomRangeOfLadybug);
        }

        private void StopTimer()
        {
            _state = EState.None;
        }

        //每一个固定的物理循环，为检测用户快速点击，点击动画之后可间隔几个物理帧就继续计时
        private void FixedUpdate()
        {
            // When the quick-press window runs out without a second press, the timer restarts from
            // now, so a single press postpones the idle animation.
            if (_endFrame > 0)
            {
                _endFrame -= 1;
                if (_endFrame <= 0 && SingletonDestroyOnLoad<FSMManager>.Inst.IsChessboardStable && _state == EState.Timing)
                {
                    StartTimer();
                }
            }
        }

        private void Update()
        {
            if (_state == EState.Timing)
            {
                // An unstable board cancels the wait immediately. OnChessboardStableStateEnter
                // starts it again later.
                if (!SingletonDestroyOnLoad<FSMManager>.Inst.IsChessboardStable)
                {
                    StopTimer();
                    return;
                }

                if (Time.realtimeSinceStartup - _endTime >= 0)
                {
                    StopTimer();
                    // The timer restarts after the idle animation, now using the interval between
                    // animations.
                    PlaySpineAnimationWithTimer("idle_2", true);
                }
            }
        }

        private void PlaySpineAnimationWithTimer(string name, bool isStartTimer)
        {
            // Marking the ladybug as animated makes the next wait use
            // intervalBetweenLadybugAnimations.
            _isAnimated = true;
            // If the animation cannot play, the state stays PlayingAnimation until another event
            // changes it.
            _state = EState.PlayingAnimation;
            var track = PlaySpineAnimation(name, false);
            if (track != null)
            {
                track.Complete += (trackEntry) =>
                {
                    // Without a restart, the state goes back to None. With one, the timer resumes
                    // only if the board is still stable.
                    if (!isStartTimer)
                    {
                        _state = EState.None;
                        return;
                    }

                    if (SingletonDestroyOnLoad<FSMManager>.Inst.IsChessboardStable)
                    {
                        StartTimer();
                    }
                };
            }
        }

        private void StopSpineAnimation()
        {
            // Interrupts whatever is playing by switching to "idle_1".
            if (IsSpinePlaying())
                PlaySpineAnimation("idle_1", false);
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            base.OnDestroyed(delay, param);
        }
    }
}
