using SelbeRix.Config;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Map proxy of a building. Pointer input on it or its element becomes a hold from press to
/// release, and a click on a release that did not drag.
/// </summary>
public class BuildingBase : MapResBase
{
    public int buildId;
    public MapElement element;
    public int interactionPoint;
    public int groupIndex;
    public PBMapGridLayer GridLayer;
    public bool enterEdit;

    private bool _pressed;

    protected virtual void Awake()
    {
        EventTrigger trigger = GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = gameObject.AddComponent<EventTrigger>();
        }
        AddEntry(trigger, EventTriggerType.PointerDown, OnPress);
        AddEntry(trigger, EventTriggerType.PointerUp, OnRelease);
        AddEntry(trigger, EventTriggerType.BeginDrag, OnDragBegin);
    }

    protected virtual void Start()
    {
    }

    private void AddEntry(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }

    private void OnPress(BaseEventData data)
    {
        _pressed = true;
        CallbackOnPointerDown(data);
        CallbackOnHold(data);
    }

    // Dragging (a camera pan) ends the hold, and the release is then no click.
    private void OnDragBegin(BaseEventData data)
    {
        if (_pressed)
        {
            _pressed = false;
            CallbackOnEndHold(data);
        }
    }

    private void OnRelease(BaseEventData data)
    {
        CallbackOnPointerUp(data);
        if (_pressed)
        {
            _pressed = false;
            CallbackOnEndHold(data);
            CallbackOnClick(data);
        }
    }

    protected virtual void CallbackOnClick(BaseEventData data)
    {
    }

    protected virtual void CallbackOnPointerDown(BaseEventData data)
    {
    }

    protected virtual void CallbackOnPointerUp(BaseEventData data)
    {
    }

    protected virtual void CallbackOnHold(BaseEventData data)
    {
    }

    protected virtual void CallbackOnEndHold(BaseEventData data)
    {
    }
}
