/*
 * Plays an intro camera preview: Init records the camera and its starting orthographic size, and
 * Preview zooms, pauses and slides the camera.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace SelbeRix.Match3.UI
{
    public class BackgroundCtrl
    {
        private BackgroundPanel panel;
        
        private Camera camera;

        private float initCameraSize;

        public BackgroundCtrl(){
        }

        public void Init(BackgroundPanel panel, string name, Camera camera)
        {
            this.panel = panel;
            this.camera = camera;
            this.initCameraSize = camera.orthographicSize;
            if (panel.imageOutHouse != null && !string.IsNullOrEmpty(name))
            {
            }
        }

        public void Preview(Action endCallback)
        {
            if (camera != null)
            {
                Transform cameraTrans = camera.transform;
                Vector3 pos = panel.imageHouseStart.transform.position;
                pos.z = camera.transform.position.z;
                // From() makes each tween start at the given value and end at the current one. The
                // camera zooms from the scaled size back to its initial size, then slides from the
                // house-start image back to where it was. endCallback runs after the slide, and
                // never when camera is null.
                Sequence seq = DOTween.Sequence();
                seq.Append(camera.DOOrthoSize(initCameraSize * Match3Config.cameraSizeScale,
                    Match3Config.cameraSizeDuring).From().SetEase(Match3Config.cameraSizeEaseType));
                seq.AppendInterval(Match3Config.cameraMoveDownDelay);
                seq.Append(cameraTrans.DOMove(pos, Match3Config.cameraMoveDownDuring).From()
                    .SetEase(Match3Config.cameraMoveEaseType).OnComplete(delegate { endCallback?.Invoke(); }));
            }
        }
    }
}
