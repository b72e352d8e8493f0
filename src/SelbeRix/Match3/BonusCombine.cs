/*
 * Base class for one running bonus combination: it holds the node and list data for the
 * controller's linked list, and EndTrigger removes the combination from List. List must be set
 * before EndTrigger runs, and StartCombine sets it.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class BonusCombine : ILinkedListNode<BonusCombine>
    {
        public System.Collections.Generic.LinkedList<BonusCombine> List;

        public BonusCombine() {}

        public System.Collections.Generic.LinkedListNode<BonusCombine> Node { get; set; }

        public System.Collections.Generic.LinkedListNode<BonusCombine> NodeEx { get; set; }

        /// <summary>
        /// No-op by default; combinations override it to run their effect.
        /// </summary>
        public virtual void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {

        }

        protected static void CheckAddInfection(BonusTriggerList triggerList, ICell cell)
        {
            BonusTrigger.CheckAddInfection(triggerList, cell);
        }

        public void EndTrigger()
        {
            List.RemoveNode(this);
        }
    }
}
