// Stand-in for Unity's UnityEngine.UI InputField, Dropdown and ScrollRect: they hold their state and report changes;
// a dragged ScrollRect moves its content.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [System.Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public bool isFocused { get; private set; }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Mathf.Max(0, value); text = m_Text; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Focus is set at once here, while Unity only marks the field to be activated on its next
        /// update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }

        // Leaving the field ends the edit, as Unity's does.
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
    }

    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            var o = m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null) captionText.text = o != null ? o.text : "";
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }

        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// The movement type is stored but never applied: a drag moves the content by the raw
        /// pointer delta, with no clamping, elastic pull-back or inertia, whereas Unity keeps the
        /// content within or pulls it back to the viewport bounds.
        /// </summary>
        public MovementType movementType = MovementType.Elastic;

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        // The content follows the pointer on the enabled axes.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            content.localPosition += new Vector3(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f, 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
