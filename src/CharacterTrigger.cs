/*
 * Turns pointer clicks on this object into a single callback. It needs an EventTrigger on the same
 * GameObject, and clicks are delivered through Unity's event system.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterTrigger : MonoBehaviour
{
    private EventTrigger trigger;
    private Action callbackOnClick;

    void Awake()
    {
        trigger = GetComponent<EventTrigger>();
        // Replaces any entries configured in the inspector, so the only entry left is
        // PointerClick.
        trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(Callback);
        trigger.triggers.Add(entry);
    }

    private void Callback(BaseEventData data)
    {
        if( callbackOnClick != null )
        {
            callbackOnClick();
        }
    }

    /// <summary>
    /// Only one listener is kept; a later registration replaces the earlier one.
    /// </summary>
    public void RegisterCallback(Action callback)
    {
        callbackOnClick = callback;
    }
}
