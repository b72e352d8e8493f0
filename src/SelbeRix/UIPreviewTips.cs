/*
 * Spawns tooltip bubbles from the _tips template, keyed by blueprint config id, each pinned on
 * screen to a world Transform. Every bubble has its own repositioning delegate, which is kept per
 * id and also chained into the _moveCallback event. While the UI is shown, CameraController calls
 * MoveTips, which runs the chain. CloseTips shrinks and destroys a bubble and unhooks its delegate
 * right away.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine.EventSystems;

namespace SelbeRix
{
    public class UIPreviewTips : UIBase
    {
        public enum EPivotType
        {
            Top,
            Bottom,
            Left,
            Right
        }
        
        public GameObject _tips;
        /// <summary>
        /// Holds at most one tracked bubble per config id.
        /// </summary>
        private Dictionary<int, GameObject> _tipsDic = new Dictionary<int, GameObject>();

        /// <summary>
        /// The exact delegate instance is kept per id because removing it from the multicast event
        /// only works with that same instance.
        /// </summary>
        private Dictionary<int, System.Action> _moveCallbackDic = new Dictionary<int, System.Action>();
        private event System.Action _moveCallback;

        public void ShowTips(int configId, EPivotType type, Transform point)
        {
            // An id with no config row produces nothing at all.
            var data = GameConfigManager.instance.GetISheetById<PBBluePrintItemConfig>(configId);
            if (data != null)
            {
                var tips = UnityEngine.Object.Instantiate(_tips, transform);
                RectTransform trans = tips.transform as RectTransform;
                // The pivot sets which edge sits on the anchor point; for example, Top (0.5, 1)
                // puts the bubble's top centre on the point, so it hangs below.
                switch (type) {
                    case EPivotType.Top:
                        trans.pivot = new Vector2(0.5f,1);
                        break;
                    case EPivotType.Bottom:
                        trans.pivot = new Vector2(0.5f,0);
                        break;
                    case EPivotType.Left:
                        trans.pivot = new Vector2(0,0.5f);
                        break;
                    case EPivotType.Right:
                        trans.pivot = new Vector2(1,0.5f);
                        break;
                }
                // A second ShowTips call for the same id replaces the tracked bubble. The earlier
                // instance is destroyed.
                if (_tipsDic.ContainsKey(configId))
                {
                    Destroy(_tipsDic[configId]);
                    _tipsDic[configId] = tips;
                }
                else
                {
                    _tipsDic.Add(configId, tips);
                }
                // Maps world, then screen, then canvas: a screen x of 960 on a 1920-wide screen
                // gives 0.5, so x becomes Canvas_Width times 0.5, and y is mapped the same way.
                System.Action moveCallback = () =>
                {
                    Vector2 screen = CameraController.camera.WorldToScreenPoint(point.position);
                    float xPercent = screen.x / Screen.width;
                    float yPercent = screen.y / Screen.height;
                    Vector2 canvas = new Vector2(CanvasScale.Canvas_Width * xPercent, CanvasScale.Canvas_Height * yPercent);
                    tips.transform.localPosition = canvas;
                };
                if (_moveCallbackDic.ContainsKey(configId))
                {
                    // The old delegate is unhooked before the replacement, otherwise both would
                    // keep moving their bubbles.
                    _moveCallback -= _moveCallbackDic[configId];
                    _moveCallbackDic[configId] = moveCallback;
                }
                else
                {
                    _moveCallbackDic.Add(configId, moveCallback);
                }
                _moveCallback += _moveCallbackDic[configId];
                tips.GetComponentInChildren<Text>().text = data.areaDescription;
                // The bubble grows to scale 1 over 0.2 seconds from whatever scale the template
                // has.
                tips.transform.DOScale(1f, 0.2f);
            }
        }

        /// <summary>
        /// An unknown id does nothing; the delegate is removed at once, so the bubble stops
        /// following the point while it shrinks.
        /// </summary>
        public void CloseTips(int configId)
        {
            if (_tipsDic.ContainsKey(configId))
            {
                // The closing bubble is captured, so a bubble shown for the same id during those
                // 0.2 seconds stays tracked.
                GameObject closing = _tipsDic[configId];
                closing.transform.DOScale(0f, 0.2f).OnComplete(() =>
                {
                    Destroy(closing);
                    GameObject current;
                    if (_tipsDic.TryGetValue(configId, out current) && current == closing)
                        _tipsDic.Remove(configId);
                });
            }
            if (_moveCallbackDic.ContainsKey(configId))
            {
                _moveCallback -= _moveCallbackDic[configId];
                _moveCallbackDic.Remove(configId);
            }
        }

        public void MoveTips()
        {
            // Null when no bubbles are tracked.
            if (_moveCallback != null)
            {
                _moveCallback();
            }
        }

        /// <summary>
        /// Pairs with the registration in OnShow, so bubbles follow the camera only while this UI
        /// is shown.
        /// </summary>
        public override void OnClose()
        {
            CameraController.UnregisterMoveCallback(MoveTips);
        }

        public override void OnInit()
        {
        }

        public override void OnShow(params object[] param)
        {
            CameraController.RegisterMoveCallback(MoveTips);
        }

        public override void OnShowAnimFinished()
        {
        }
    }
}
