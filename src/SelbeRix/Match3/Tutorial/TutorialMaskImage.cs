/*
 * Captures one frame from the tutorial's mask camera into a sprite on this Image, and forwards
 * presses on the Image to the tutorial view. Because the alpha hit-test threshold is 0.1, only
 * pixels of the captured frame with alpha of at least 0.1 catch clicks, and transparent parts let
 * presses fall through to what lies beneath.
 */
using DG.Tweening;
using SelbeRix.Tutorial;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SelbeRix.Match3.Tutorial
{

    public class TutorialMaskImage : MonoBehaviour, IPointerDownHandler
    {
        public TutorialView Tutorial;
        Image image;
        Texture2D texture;
        RenderTexture rt;
        bool setRt = false;

        private void Awake()
        {
            image = GetComponent<Image>();
            image.alphaHitTestMinimumThreshold = 0.1f;
        }

        public void SetThreshold()
        {
            // 设置遮罩摄像机的渲染纹理
            StartCoroutine(SetRT());
        }

        /// <summary>
        /// Gives the camera a new target sized to its pixel dimensions, and after that frame has
        /// rendered, copies the target into a readable Texture2D that becomes the Image's sprite.
        /// </summary>
        public System.Collections.IEnumerator SetRT()
        {
            Destroy(rt);
            rt = new RenderTexture(Tutorial.MaskCamera.pixelWidth, Tutorial.MaskCamera.pixelHeight, 0);
            Tutorial.MaskCamera.targetTexture = rt;
            // Waiting for end of frame lets the camera render into the new target before the
            // pixels are read back.
            yield return new WaitForEndOfFrame();
            if (texture != null)
            {
                Destroy(texture);
            }
            RenderTexture.active = rt;
            texture = new Texture2D(rt.width, rt.height);
            Rect rect = new Rect(0, 0, rt.width, rt.height);
            texture.ReadPixels(rect, 0, 0);
            texture.Apply();
            // A zero pivot anchors the sprite at its bottom-left corner.
            var sprite = Sprite.Create(texture, rect, Vector2.zero);
            image.sprite = sprite;
            setRt = false;
            // Detaching the target after the copy means the camera no longer renders into it.
            Tutorial.MaskCamera.targetTexture = null;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Tutorial.OnClickArrow();
        }
    }

}
