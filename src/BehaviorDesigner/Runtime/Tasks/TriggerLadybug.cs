/*
 * Persistent action that spawns a ladybug from a prefab, attaches it under the game view's root
 * canvas, loops its fly animation and moves it along the waypoints of its DOTweenPath over
 * _duration seconds. OnStartAction builds the ladybug and launches the flight, and the tween's
 * completion callback raises _isFlyFinish. OnUpdateAction polls that flag, then turns off the game
 * view's ladybug state, kills the tween and destroys the object before succeeding. With no path
 * component the flight counts as done at once, so cleanup happens on the first update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class TriggerLadybug : PersistentAction
    {
        [Tooltip("Ladybug Prefab")]
        public SharedObject _spinePrefab;
        [Tooltip("Fly Duration")]
        public float _duration;

        /// <summary>
        /// Raised by the tween's completion callback, or directly when there is no path, and polled
        /// on every update.
        /// </summary>
        private bool       _isFlyFinish;
        private GameObject    _ladybugObj;
        private RectTransform _ladybugTrans;
        private DOTweenPath _tweenPath;
        private SkeletonGraphic _skeletonGraphic;
        private UIGameView _gameView;

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnAwake()
        {

        }

        public override void OnStartAction()
        {
            _isFlyFinish = false;
            // A new instance is created only when none is held; cleanup clears the field, so each
            // completed run spawns a fresh ladybug.
            if(_ladybugObj == null && _spinePrefab != null)
            {
                _ladybugObj = GameObject.Instantiate(_spinePrefab.Value) as GameObject;
            }
            if (_ladybugObj != null)
            {
                _ladybugTrans = _ladybugObj.GetComponent<RectTransform>();
                _tweenPath = _ladybugObj.GetComponent<DOTweenPath>();
                _skeletonGraphic = _ladybugObj.GetComponentInChildren<SkeletonGraphic>();
                // Setup and flight below run only when the object has a RectTransform.
                if (_ladybugTrans != null)
                {
                    _gameView = MonoBehaviourSingleton<UIManager>.instance.GetUI<UIGameView>("GameView");
                    if (_gameView != null)
                    {
                        if (_tweenPath != null)
                      	{
                            // Starts the ladybug at the first waypoint, so the path needs at least
                            // one waypoint.
                            _ladybugTrans.position = _tweenPath.wps[0];
                        }
                        // SetParent keeps the world position by default and can change the local
                        // scale, so the scale is set back to one afterwards.
                        _ladybugTrans.SetParent(MonoBehaviourSingleton<UIManager>.instance.GetRootCanvas(_gameView.Canvas));
                        _ladybugTrans.localScale = Vector3.one;

                        // When the game view is not found, this setup is skipped, but the
                        // animation and the flight still run.
                        _gameView.ActiveLadybugInGameView(true);
                    }
                    PlaySpineAnimation(0, "fly_loop");
                    if (_tweenPath == null)
                    {
                        _isFlyFinish = true;
                    }
                    else if (_ladybugTrans != null)
                    {
                        // Linear Catmull-Rom flight in top-down 2D with path resolution 5.
                        // SetLookAt turns the object to face along the path, looking 0.01 of the
                        // path ahead with Vector3.forward as its forward axis. The identity Euler
                        // rotation leaves the up vector as Vector3.right. Color.white is only the
                        // path gizmo colour.
                        _ladybugTrans.DOPath(_tweenPath.wps.ToArray(), _duration, PathType.CatmullRom, PathMode.TopDown2D, 5, Color.white).SetEase(Ease.Linear).SetLookAt(0.01f, Vector3.forward, Quaternion.Euler(0f, 0f, 0f) * Vector3.right).Play().onComplete = () =>
                        {
                            _isFlyFinish = true;
                        };
                    }
                }
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            // Cleanup runs on the first update after the flag is raised.
            if (_isFlyFinish)
            {
                if (_gameView != null)
                {
                    _gameView.ActiveLadybugInGameView(false);
                }
                if (_ladybugObj != null)
                {
                    // DOKill(false) stops the tween without jumping to its end, and then the
                    // object is detached and destroyed.
                    _ladybugTrans.DOKill(false);
                    _ladybugTrans.SetParent(null);
                    _ladybugTrans = null;
                    GameObject.Destroy(_ladybugObj);
                    _ladybugObj = null;
                }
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


        /// <summary>
        /// Returns null when the graphic or its skeleton data is missing, or when no animation has
        /// that name.
        /// </summary>
        private Spine.Animation GetAnimationByName(string name)
        {

            if (_skeletonGraphic == null || _skeletonGraphic.SkeletonData == null)
                return null;

            return _skeletonGraphic.SkeletonData.FindAnimation(name);

        }

        private TrackEntry PlaySpineAnimation(int index, string name, bool loop = true)
        {
            return PlaySpineAnimation(index, GetAnimationByName(name), loop);
        }

        /// <summary>
        /// Plays on the given track only when both the graphic and the animation exist, so an
        /// unknown name plays nothing.
        /// </summary>
        private TrackEntry PlaySpineAnimation(int index, Spine.Animation anim, bool loop = true)
        {
            if (_skeletonGraphic != null && anim != null)
            {
                _skeletonGraphic.AnimationState.SetAnimation(index, anim, loop);
            }
            return null;
        }

        /// <summary>
        /// Clears every animation track, and does nothing when the graphic or its animation state
        /// is absent.
        /// </summary>
        public void StopSpineAnimation()
        {
            if (_skeletonGraphic == null)
                return;

            if (_skeletonGraphic.AnimationState != null)
            {
               _skeletonGraphic.AnimationState.ClearTracks();
            }
        }

    }
}
