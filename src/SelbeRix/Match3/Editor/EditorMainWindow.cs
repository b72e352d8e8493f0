using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// The editor window on Canvas_Editor. It shows the palette's hover tip: the chip's name at its
    /// screen position.
    /// </summary>
    public class EditorMainWindow : MonoBehaviour
    {
        public static EditorMainWindow Inst { get; private set; }

        public RectTransform Tip;
        public Text TipText;

        void Awake()
        {
            Inst = this;
        }

        void OnDestroy()
        {
            if (Inst == this)
            {
                Inst = null;
            }
        }

        public void ShowTip(string tip, Vector2 screenPosition)
        {
            TipText.text = tip;
            Vector3 world;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)Tip.parent, screenPosition, EditorUIConfig.Inst.Camera, out world))
            {
                Tip.position = world;
            }
            Tip.gameObject.SetActive(true);
        }

        public void HideTip()
        {
            Tip.gameObject.SetActive(false);
        }
    }
}
