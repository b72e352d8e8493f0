/*
 * Turns left mouse button and first-touch input into press, drag and release events, ignoring
 * points over UI drawn on a sorting layer above "ChessBoard". LateUpdate polls input each frame. A
 * press that passes the UI check sets mPressed, which gates later drag events, and a mouse button
 * release clears it and raises onRelease. Inst points to the last instance that ran Awake until an
 * instance is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace SelbeRix.Match3.Display
{
public class GeneralInput : MonoBehaviour
{
    public static GeneralInput Inst
    {
        get;
        private set;
    }

    bool mPressed = false;
    int _chessBoardLayer;

    public event System.Action<Vector3> onPress;
    public event System.Action<Vector3> onDrag;
    public event System.Action<Vector3> onRelease;

    /// <summary>
    /// Wraps the component's enabled flag; while it is false, Unity skips LateUpdate, so no events
    /// fire.
    /// </summary>
    public bool Enable
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    void Awake ()
	{
        Inst = this;
        // Cached once as the threshold: a raycast hit blocks input only if its sorting layer value
        // is greater than this one.
        _chessBoardLayer = SortingLayer.GetLayerValueFromName("ChessBoard");
    }

    void OnDestroy()
    {
        Inst = null;
    }

    public bool IsPointerOverUIObject(Vector2 screenPosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        if (results.Count < 1)
        {
            return false;
        }
        for (int i = 0; i < results.Count; i++)
        {
            // Any single hit above the board layer blocks; hits on ChessBoard itself or on lower
            // layers do not.
            if (SortingLayer.GetLayerValueFromID(results[i].sortingLayer) > _chessBoardLayer)
            {
                return true;
            }
        }
        return false;
    }

    void LateUpdate()
    {
        // 鼠标按下时触发事件，并且设置 pressed 为 true，防止鼠标拖动时持续触发 onPress
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            Vector2 pos;
            // When the mouse button and a touch begin in the same frame, the mouse position is
            // used.
            if (Input.GetMouseButtonDown(0))
                pos = Input.mousePosition;
            else
                pos = Input.GetTouch(0).position;
            if (!IsPointerOverUIObject(pos))
            {
                mPressed = true;
                OnPress(pos);
            }
        }

        // 鼠标按下过程中的每一帧都触发 onDrag；触控也处理 Moved
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved))
        {
            if (mPressed) // 只有当实际按下过才触发 onDrag
            {
                Vector2 pos = Vector3.zero;
                if (Input.GetMouseButton(0))
                    pos = Input.mousePosition;
                else if (Input.touchCount > 0)
                    pos = Input.GetTouch(0).position;
                if (!IsPointerOverUIObject(pos))
                {
                    OnDrag(Input.mousePosition);
                }
            }
        }

        // 鼠标弹起触发 onRelease
        if (Input.GetMouseButtonUp(0))
        {
            // Clearing mPressed here stops drag events until the next press lands off the UI.
            mPressed = false;
            OnRelease(Input.mousePosition);
        }
    }

    //--------------------------------------------------------------
    private void OnPress(Vector3 screenPos)
    {
        onPress?.Invoke(screenPos);
    }

    private void OnDrag(Vector3 screenPos)
    {
        onDrag?.Invoke(screenPos);
    }

    private void OnRelease(Vector3 screenPos)
    {
        onRelease?.Invoke(screenPos);
    }
}
}
