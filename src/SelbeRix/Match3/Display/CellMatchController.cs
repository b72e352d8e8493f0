/*
 * Holds at most one selected board cell as a scene singleton and raises select and unselect events
 * as cells are tapped. Select checks its cases in order: nothing selected, the same cell again, a
 * non-adjacent cell, and an adjacent cell. UnSelect clears the selection from outside. Each
 * unselect event is raised while _selectedCell still refers to the cell being dropped.
 */
using UnityEngine;

namespace SelbeRix.Match3.Display {
    public class CellMatchController : SingletonDestroyOnLoad<CellMatchController> {
        private ICell _selectedCell;

        /// <summary>
        /// Reset to 0 whenever a cell becomes the selection.
        /// </summary>
        public float SelectedPastTime;

        public event DelegateSelectCell OnSelectCell;
        public event DelegateUnSelectCell OnUnSelectCell;

        public ICell SelectedCell {
            get { return _selectedCell; }
        }

        public void Select(ICell cell) {
            if (_selectedCell == null) {
                _selectedCell = cell;
                SelectedPastTime = 0;
                RaiseSelectCell(_selectedCell);
                return;
            }

            if (_selectedCell == cell) {
                RaiseUnSelectCell(_selectedCell);
                _selectedCell = null;
                return;
            }

            Position posSelected = _selectedCell.Pos;
            Position posNew = cell.Pos;
            // Adjacency means the four orthogonal neighbours only. For example, with (2,2)
            // selected, tapping (3,3) moves the selection to (3,3).
            if (!posNew.IsDownNeighborOf(posSelected) &&
                !posNew.IsUpNeighborOf(posSelected) &&
                !posNew.IsLeftNeighborOf(posSelected) &&
                !posNew.IsRightNeighborOf(posSelected)) {
                RaiseUnSelectCell(_selectedCell);
                _selectedCell = cell;
                SelectedPastTime = 0;
                RaiseSelectCell(_selectedCell);
                return;
            }

            // A tap on an adjacent cell ends with no selection; this method only clears the state
            // and raises the unselect event for the first cell.
            RaiseUnSelectCell(_selectedCell);
            _selectedCell = null;
        }

        public void UnSelect() {
            if (_selectedCell != null) {
                RaiseUnSelectCell(_selectedCell);
                _selectedCell = null;
            }
        }

        private void RaiseSelectCell(ICell cell) {
            if (OnSelectCell != null) {
                OnSelectCell(cell);
            }
        }

        private void RaiseUnSelectCell(ICell cell) {
            if (OnUnSelectCell != null) {
                OnUnSelectCell(cell);
            }
        }
    }
}
