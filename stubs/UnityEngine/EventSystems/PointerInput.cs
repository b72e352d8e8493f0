// Not Unity's API: the input module's part. The host and tests point at a GameObject and press, drag, release or
// click it; the IPointer*/IDrag/ISelect handlers run as Unity's input module would run them.
using System;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        public static GameObject over { get; private set; }
        public static PointerEventData press { get; private set; }

        public static void Enter(GameObject go, Vector2 position = default)
        {
            if (over == go) return;
            var data = new PointerEventData(EventSystem.current) { position = position, pointerEnter = go, pointerPress = press?.pointerPress }; // a held press enters with it
            // Exit runs on every ancestor of the old object and enter on every ancestor of the new
            // one, shared parents included; Unity's input module skips the ancestors both have in
            // common.
            for (var t = over != null ? over.transform : null; t != null; t = t.parent)
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            over = go;
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
        }

        public static PointerEventData Down(GameObject go, Vector2 position = default)
        {
            Enter(go, position);
            var es = EventSystem.current;
            var hit = new RaycastResult { gameObject = go, screenPosition = position };
            // clickCount is always 1 here; Unity's module counts quick repeated presses.
            var data = new PointerEventData(es)
            {
                position = position, pressPosition = position, pointerEnter = go, rawPointerPress = go,
                pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true,
                clickTime = Time.unscaledTime, clickCount = 1,
                // The right mouse button held makes the press a right click.
                button = Input.GetKey(KeyCode.Mouse1) ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left,
            };
            press = data;
            // A press elsewhere drops the selection; a Selectable selects itself in OnPointerDown.
            if (es != null && GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data))
                ?? GetEventHandler<IPointerClickHandler>(go);
            data.pointerDrag = GetEventHandler<IDragHandler>(go);
            return data;
        }

        public static void Drag(Vector2 position)
        {
            var data = press;
            if (data == null) return;
            data.delta = position - data.position;
            data.position = position;
            if (data.pointerDrag == null) return;
            // Drag begins on the first move of any size; EventSystem.pixelDragThreshold is not
            // checked as in Unity's input module, and no initialize-potential-drag event is sent.
            if (!data.dragging)
            {
                Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
            }
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        public static void Up()
        {
            var data = press;
            if (data == null) return;
            press = null;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == GetEventHandler<IPointerClickHandler>(over))
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            if (data.dragging && data.pointerDrag != null)
                Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            data.dragging = false;
        }

        public static void Click(GameObject go, Vector2 position = default)
        {
            Down(go, position);
            Up();
        }

        public static void DragAcross(GameObject go, Vector2 from, Vector2 to, int steps = 5)
        {
            Down(go, from);
            for (int i = 1; i <= steps; i++) Drag(Vector2.Lerp(from, to, (float)i / steps));
            Up();
        }

        // Runs the handler on every enabled component of go that has it; true if any did.
        public static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null) return false;
            bool any = false;
            foreach (var c in go.GetComponents<Component>())
            {
                var h = c as T;
                if (h == null || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                call(h);
                any = true;
            }
            return any;
        }

        public static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>())
                    if (c is T && !(c is Behaviour b && !b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            var target = GetEventHandler<T>(go);
            Execute(target, call);
            return target;
        }
    }
}
