// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, event data, handler interfaces and EventSystem.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        protected EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public InputButton button;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject rawPointerPress;
        public GameObject pointerDrag;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
        public bool eligibleForClick;
        public bool dragging;
        public int clickCount;
        public float clickTime;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// PointerInput never reads this, so drags start with no threshold.
        /// </summary>
        public int pixelDragThreshold = 10;
        [System.NonSerialized] GameObject m_Selected;

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        protected override void OnEnable() { current = this; }
        protected override void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == m_Selected) return;
            var old = m_Selected;
            // The selection changes before OnDeselect runs, so the old object's handlers already
            // see the new currentSelectedGameObject; Unity runs OnDeselect first and also refuses
            // a selection change made during another one.
            m_Selected = selected;
            PointerInput.Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer));
            PointerInput.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
        }

        // No renderer: what lies under the pointer is the object the host or a test last pointed at.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var go = PointerInput.over;
            if (go == null || !go.activeInHierarchy) return;
            var canvas = go.GetComponentInParent<Canvas>();
            raycastResults.Add(new RaycastResult
            {
                gameObject = go,
                screenPosition = eventData.position,
                sortingLayer = canvas != null ? canvas.sortingLayerID : 0,
                sortingOrder = canvas != null ? canvas.sortingOrder : 0,
            });
        }

        public bool IsPointerOverGameObject() { return PointerInput.over != null && PointerInput.over.activeInHierarchy; }
        /// <summary>
        /// The pointer id is ignored.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
    }
}
