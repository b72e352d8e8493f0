/*
 * Pointer-down handler that reports its configured ChipId through a serializable UnityEvent, so
 * listeners wired in the Inspector receive the id of the clicked chip.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelbeRix.Match3
{
    [Serializable]
    public class CheatChipClickEvent : UnityEvent<uint>
    { }

    public class CheatChip : MonoBehaviour, IPointerDownHandler
    {
        public uint ChipId;

        public CheatChipClickEvent ClickEvent;

        public void OnPointerDown(PointerEventData eventData)
        {
            ClickEvent.Invoke(ChipId);
        }

    }
}
