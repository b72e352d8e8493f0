/*
 * Shuffles chips among a set of board cells. InitSwap pairs each member with a randomly drawn
 * member of the same set and exchanges the two cells' swappable chip stacks. A pair is skipped
 * when either side already holds a chip in the group index of a chip it would receive. Two
 * reusable buffers carry each pair's chips.
 */
using System.Collections.Generic;

namespace SelbeRix.Match3
{
    public class AreaSet
    {
        List<Cell> areaList = new List<Cell>();
        /// <summary>
        /// Scratch buffers reused by InitSwap: _chipLst1 holds the chips taken from the current
        /// cell, _chipLst2 those taken from its random partner.
        /// </summary>
        List<ICellChip> _chipLst1 = new List<ICellChip>();
        List<ICellChip> _chipLst2 = new List<ICellChip>();

        public AreaSet()
        {

        }

        public void Add(Cell chip)
        {
            this.areaList.Add(chip);
        }

        public void Remove(Cell chip)
        {
            this.areaList.Remove(chip);
        }

        public void InitSwap()
        {
            uint count = (uint)this.areaList.Count;
            foreach (var sender in areaList)
            {
                var cell1 = sender as Cell;
                // The partner is drawn from the same list, so a cell can be drawn as its own
                // partner; with an empty list the loop body never runs and NextInt is not reached.
                var cell2 = areaList[(int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(count)];
                _chipLst1.Clear();
                _chipLst2.Clear();
                var first1 = cell1.FirstCouldSwapChipNode;
                var first2 = cell2.FirstCouldSwapChipNode;
                Cell.GetChipToList(first1, _chipLst1);
                Cell.GetChipToList(first2, _chipLst2);
                
                // Both directions are checked before either cell is touched, so a pair is
                // exchanged completely or not at all.
                if(!HasMutexChip(cell1, _chipLst2) && !HasMutexChip(cell2, _chipLst1))
                {
                    //remove chips
                    for(int i = 0; i < _chipLst1.Count; i++)
                    {
                        cell1.RemoveChip(_chipLst1[i], null);
                    }
                    for(int i = 0; i < _chipLst2.Count; i++)
                    {
                        cell2.RemoveChip(_chipLst2[i], null);
                    }

                    //set chips to cell
                    for (int i = 0; i < _chipLst1.Count; i++)
                    {
                        cell2.AddChip(_chipLst1[i]);
                    }
                    for (int i = 0; i < _chipLst2.Count; i++)
                    {
                        cell1.AddChip(_chipLst2[i]);
                    }
                }
            }
            // Cleared after the loop so the buffers keep no chip references between calls.
            _chipLst1.Clear();
            _chipLst2.Clear();
        }

        /// <summary>
        /// True when targetCell already has a chip in the group index of any chip in the list; an
        /// empty list gives false.
        /// </summary>
        private bool HasMutexChip(ICell targetCell, List<ICellChip> chips)
        {
            for(int i = 0; i < chips.Count; i++)
            {
                if(targetCell.GetChip(chips[i].Data.group_index) != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
