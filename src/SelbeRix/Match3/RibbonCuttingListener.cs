/*
 * Lets a ribbon be cut by dragging between listener objects. When the pointer enters one while the
 * press began on a different listener, it calls Cutting on the assigned ribbon.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SelbeRix.Match3
{
    public class RibbonCuttingListener : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerEnterHandler
    {
        public UIRibbonCutting ribbon;


        /// <summary>
        /// The empty drag and pointer-down handlers still matter: implementing them makes this
        /// object the press target that OnPointerEnter reads back.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            
        }

        public void OnPointerDown(PointerEventData eventData)
        {
           
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (eventData.pointerPress != null)
            {
                RibbonCuttingListener drag = eventData.pointerPress.GetComponent<RibbonCuttingListener>();
                // Re-entering the object that was pressed does nothing.
                if (drag != null && drag != this)
                {
                    ribbon.Cutting();
                }
            }
        }
    }
}
