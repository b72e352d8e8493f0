// Stand-in for Unity's UnityEngine.UI graphics: Graphic, Text, Image, RawImage, and Outline hold what is set (no renderer).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        Color m_CrossFade = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// An unset material reads as null here, while Unity's getter returns the graphic's default
        /// material instead.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The tint Unity's canvas renderer would fade to; the graphic's own color stays.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            m_CrossFade = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, m_CrossFade.a);
        }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        // Headless measure: each character half the font size wide, lines as tall as the font size, wrapped at the rect width.
        float CharWidth { get { return fontSize * 0.5f; } }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in m_Text.Split('\n')) longest = Mathf.Max(longest, line.Length);
                return longest * CharWidth;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int perLine = width > 0f ? Mathf.Max(1, (int)(width / CharWidth)) : int.MaxValue;
                int lines = 0;
                foreach (var line in m_Text.Split('\n')) lines += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * fontSize;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Type type;
        public float alphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            var s = m_Sprite;
            // The sprite's pixel rect is used as is, while Unity divides it by the sprite's pixels
            // per unit relative to the canvas reference pixels per unit.
            if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

        public override void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
