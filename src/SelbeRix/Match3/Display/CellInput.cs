/*
 * A per-cell input component whose board, position and owning cell are assigned from code; its
 * drag and pointer-down handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SelbeRix.Match3.Display {
    public class CellInput : MonoBehaviour {
        /// <summary>
        /// NonSerialized keeps Unity from saving these references into scenes or prefabs.
        /// </summary>
        [System.NonSerialized] public ChessBoard ChessBoard;
        [System.NonSerialized] public Position Pos;
        [System.NonSerialized] public ICell CellOwner;
        
        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData) { }

        public void OnEndDrag(PointerEventData eventData) { }

        public void OnPointerDown(PointerEventData eventData) { }
    }
}
