/*
 * Base for bonus triggers kept in a linked list: EndTrigger removes the trigger from List, and
 * CheckAddInfection copies explode-capable infection sources from a cell into a trigger list.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class BonusTrigger : ILinkedListNode<BonusTrigger>
    {
        public LinkedList<BonusTrigger> List;
        public LinkedListNode<BonusTrigger> Node { get; set; }
        public LinkedListNode<BonusTrigger> NodeEx { get; set; }

        public virtual void Trigger(ICellContainer container, Position pos, ICellChip chip, ICellChip swapChip, BonusTriggerList triggerList) { }

        public virtual void TriggerEffect(ICellContainer container, Position pos, EBonusType bonusType, BonusTriggerList triggerList) { }

        public void EndTrigger()
        {
            LinkedListExtend.RemoveNode(List, this);
        }

        public static void CheckAddInfection(BonusTriggerList triggerList, ICell cell)
        {
            // Nothing is added when either argument is null or the cell blocks infection.
            if (triggerList == null || cell == null || cell.HasFlag(eCellFlag.BlockInfect))
                return;

            // Walks the cell's infection source chips in list order, adding the data of each one
            // selectable for an Explode infection.
            var node = cell.FirstInfectionSrcChipNode;
            while (node != null)
            {
                if (CellInfect.CouldInfectionSrcBeSelected(node.Value, CellInfect.InfectType.Explode))
                {
                    triggerList.AddInfection(node.Value.Data);
                }
                node = node.Next;
            }
        }
    }
}
