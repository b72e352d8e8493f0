// Stands in for SuperScrollView's ClickEventListener: hands a pointer click on its object to the set handler.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SuperScrollView
{
    public class ClickEventListener : MonoBehaviour, IPointerClickHandler
    {
        Action<GameObject> mClickedHandler;

        public static ClickEventListener Get(GameObject obj)
        {
            ClickEventListener listener = obj.GetComponent<ClickEventListener>();
            return listener != null ? listener : obj.AddComponent<ClickEventListener>();
        }

        public void SetClickEventHandler(Action<GameObject> handler) => mClickedHandler = handler;

        public void OnPointerClick(PointerEventData eventData) => mClickedHandler?.Invoke(gameObject);
    }
}
