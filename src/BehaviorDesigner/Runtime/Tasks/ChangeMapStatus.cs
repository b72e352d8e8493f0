/*
 * Advances a map status to a given step and animates the special elements of one chosen type that
 * the step adds or removes. OnStartAction opens a preview tip panel and starts OnStartActionAsync
 * as a coroutine; that coroutine sets _end when it finishes, and OnUpdateAction reports Running
 * until then. For Increase, the step is applied first and the newly added elements are then
 * animated in. For Reduce, the current elements are animated out before the step is applied. When
 * _confirmChange is set, the map status is confirmed after all of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class ChangeMapStatus : PersistentAction
    {
        /// <summary>
        /// Each member name is turned into a Type with Type.GetType in OnStartAction, and elements
        /// are kept only when their exact runtime type equals that Type.
        /// </summary>
        public enum EElementType
        {
            Cloud,
            Grass,
            Road,
            Preview,
            Weed,
            FXElement
        }

        public enum EChangeMapType
        {
            Increase,
            Reduce,
        }

        /// <summary>
        /// Chooses the order and paving mode: All passes the list unsorted with PavingType.All, the
        /// four directional values sort by world x or y before a horizontal or vertical pass, and
        /// Random uses the random change coroutine.
        /// </summary>
        public enum EPerformanceType
        {
            All,
            LeftToRight,
            RightToLeft,
            TopToBottom,
            BottomToTop,
            Random
        }
        
        public SharedString statusId;
        public SharedInt stepIdx;
        public EChangeMapType _changeType;
        public EPerformanceType _performanceType;
        /// <summary>
        /// Passed unchanged as the duration argument of every BuildingManager change coroutine in
        /// both branches.
        /// </summary>
        public SharedFloat _duration = 1f;
        /// <summary>
        /// When true, MapLogic.ConfirmMapStatus runs after the coroutine has finished all its work.
        /// </summary>
        public SharedBool _confirmChange;

        /// <summary>
        /// Set only at the end of OnStartActionAsync; OnUpdateAction polls it to know when to
        /// succeed.
        /// </summary>
        private bool _end;
        private Type _type;
        /// <summary>
        /// Snapshot of the status's elements taken before an Increase step, used to tell which
        /// elements the step added.
        /// </summary>
        private List<SpecialElement> oldElements;
        private List<SpecialElement> elements;

        public EElementType _elementType;

        /// <summary>
        /// Yielded on until loading completes, after which its Data holds the element list for the
        /// status.
        /// </summary>
        private MapManager.MapDataLoader<List<SpecialElement>> loader;
        
        public override void OnStartAction()
        {
            // Resolved on each start, so changing _elementType between runs takes effect on the
            // next run.
            _type = Type.GetType(_elementType.ToString());
            _end = false;
            
            UIManager.GetInstance().OpenUI("p_previewTipsPanel");
            
            // The coroutine is started on MapManager.instance, so it runs under that object rather
            // than under this task.
            MapManager.instance.StartCoroutine(OnStartActionAsync());
        }

        public IEnumerator OnStartActionAsync()
        {
            switch (_changeType)
            {
                case EChangeMapType.Increase:
                    // Taken before the step so that comparing it with the list loaded afterwards
                    // isolates what the step added.
                    oldElements = MapManager.GetInstance().GetElementComponents<SpecialElement>(statusId.Value);

                    // While the step runs, any object passed to this callback that has a
                    // SpecialElement gets InitTile; the callback is cleared right after the step
                    // so it does not stay set.
                    MapManager.ChangeStatusCallBack = a =>
                    {
                        var element = a.GetComponent<SpecialElement>();
                        if (element != null)
                        {
                            element.InitTile();
                        }
                    };

                    yield return MapManager.GetInstance().ChangeMapStatusStep(statusId.Value, stepIdx.Value);

                    MapManager.ChangeStatusCallBack = null;

                    // Loaded after the step completes, so the list includes the elements the step
                    // added.
                    loader = MapManager.GetInstance().GetElementComponentsAsync<SpecialElement>(statusId.Value);

                    yield return loader;

                    elements = loader.Data;

                    // Every old element is removed, then every element not of _type, so only
                    // elements new to this step and of _type are left.
                    if (oldElements != null && oldElements.Count > 0)
                    {
                        // Example: old {A, B} and loaded {A, B, C} leave {C}, and C then survives
                        // only if its exact type is _type.
                        for (var i = 0; i < oldElements.Count; i++)
                        {
                            var ele = oldElements[i];
                            if (!ele.GetType().Equals(_type))
                            {
                                elements.Remove(ele);
                            }

                            if (elements.Contains(ele))
                            {
                                elements.Remove(ele);
                            }
                        }
                    }

                    // Exact type equality, so subclasses of _type are dropped as well.
                    elements.RemoveAll(e => e.GetType() != _type);

                    // With nothing left to animate, the coroutine goes straight to setting _end.
                    if (elements.Count > 0)
                    {
                        switch (_performanceType)
                        {
                            case EPerformanceType.All:
                                // Every Increase call passes true as the last argument, and every
                                // Reduce call passes false.
                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.All,
                                        _duration.Value, true);
                                break;
                            case EPerformanceType.LeftToRight:
                                elements.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Horizontal,
                                        _duration.Value, true);
                                break;
                            case EPerformanceType.RightToLeft:
                                // Swapping a and b in the comparer sorts descending, e.g. x values
                                // 3, 1, 2 become 3, 2, 1.
                                elements.Sort((a, b) => b.transform.position.x.CompareTo(a.transform.position.x));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Horizontal,
                                        _duration.Value, true);
                                break;
                            case EPerformanceType.BottomToTop:
                                elements.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Vertical,
                                        _duration.Value, true);
                                break;
                            case EPerformanceType.TopToBottom:
                                // Descending y, so the highest elements are first in the list
                                // handed to the vertical pass.
                                elements.Sort((a, b) => b.transform.position.y.CompareTo(a.transform.position.y));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Vertical,
                                        _duration.Value, true);
                                break;
                            case EPerformanceType.Random:
                                yield return BuildingManager.GetInstance()
                                    .RandomChangeSpecialCoroutine(elements, _duration.Value, true);
                                break;
                        }
                    }

                    break;
                case EChangeMapType.Reduce:

                    // Reduce loads the current elements before applying the step, so the animation
                    // runs on elements that are still present.
                    loader = MapManager.GetInstance().GetElementComponentsAsync<SpecialElement>(statusId.Value);

                    yield return loader;

                    elements = loader.Data;

                    // After RemoveAt, stepping i back keeps the index on the element that slid
                    // into that slot. Example: with types [X, Y, X] and _type X, Y is removed at
                    // i=1, i becomes 0, and the next check at i=1 reaches the second X.
                    for (var i = 0; i < elements.Count; i++)
                    {
                        var ele = elements[i];
                        if (ele.GetType() != _type)
                        {
                            elements.RemoveAt(i);
                            i--;
                        }
                    }

                    if (elements != null && elements.Count > 0)
                    {
                        switch (_performanceType)
                        {
                            case EPerformanceType.All:
                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.All,
                                        _duration.Value, false);
                                break;
                            case EPerformanceType.LeftToRight:
                                elements.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Horizontal,
                                        _duration.Value, false);
                                break;
                            case EPerformanceType.RightToLeft:
                                elements.Sort((a, b) => b.transform.position.x.CompareTo(a.transform.position.x));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Horizontal,
                                        _duration.Value, false);
                                break;
                            case EPerformanceType.BottomToTop:
                                elements.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Vertical,
                                        _duration.Value, false);
                                break;
                            case EPerformanceType.TopToBottom:
                                elements.Sort((a, b) => b.transform.position.y.CompareTo(a.transform.position.y));

                                yield return BuildingManager.GetInstance()
                                    .RegularChangeSpecialCoroutine(elements, BuildingManager.PavingType.Vertical,
                                        _duration.Value, false);
                                break;
                            case EPerformanceType.Random:
                                yield return BuildingManager.GetInstance()
                                    .RandomChangeSpecialCoroutine(elements, _duration.Value, false);
                                break;
                        }
                    }

                    // The step is applied only after the removal animation has finished yielding.
                    yield return MapManager.GetInstance().ChangeMapStatusStep(statusId.Value, stepIdx.Value);
                    break;
            }

            // _end and the optional confirm run in the same coroutine resumption, so the confirm
            // has already happened by the time any OnUpdateAction sees _end.
            _end = true;

            if (_confirmChange.Value)
            {
                LogicSingleton<PlayerLogic>.GetInstance().MapLogic.ConfirmMapStatus();
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            return _end ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void PreExport()
        {
        }
    }
}
