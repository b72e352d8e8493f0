/*
 * Describes a chip that sits in a cell's LinkedList through the Node and NodeEx links it inherits,
 * and that can reach further cells through Width, Height and AdditionalCells. Most members are
 * read-only flags for swapping, matching, falling, infection and damage. Of its own members, only
 * Cell, LastCell, AdditionalCells and RealArea have setters.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public interface ICellChip : ILinkedListNode<ICellChip>
    {
        uint ChipId { get; }
        EChipType ChipType { get; }
        int Width { get; }
        int Height { get; }
        EColor Color { get; }
        PBChip Data { get; }
        ICell Cell { get; set; }
        ICell LastCell { get; set; }
        ICell[] AdditionalCells { get; set; }
        // 是否能交互
        bool CouldInteractive { get; }
        // 能否被交换
        bool CouldBlockSwap { get; }
        bool NeedAutoFilling { get; }
        // 能否被移动
        bool CouldBlockMove { get; }
        bool CouldBlockDamageUnder { get; }
        bool CouldBlockDamageThrough { get; }
        bool CouldFalling { get; }
        bool CouldMatch { get; }
        bool CouldBlockMatch { get; }
        bool CouldDestroyByMatch { get; }
        bool CouldDestroyByBonusSpread { get; }
        bool CouldDestroyByBonus { get; }
        bool CouldDestroyByHammer { get; }
        bool CouldReshulffle { get; }
        bool CouldBlockRainbowSelect { get; }
        bool CouldBlockInfect { get; }
        bool IsInfectionSrc { get; }
        bool IsInfectionCarrier { get; }
        int Grade { get; }
        bool MultiGrade { get; }
        bool Destroyed { get; }
        bool UseGlobalDamageProtect { get; }
        bool UseStepDamageProtect { get; }
        bool UseGenerateDamageProtect { get; }
        bool UseFlightTargetProtect { get; }
        int RealArea { get; set; }

        // 第一层可能会递归下面的层
        void OnSpawn();
        void OnExposure();
        /// <summary>
        /// triggerList and forKiteFly default to null and false, so the shortest call asks only
        /// about the given cell.
        /// </summary>
        bool DamageProtectedFor(ICell cell, BonusTriggerList triggerList = null, bool forKiteFly = false);
        /// <summary>
        /// Destroy, DestroyNeighbourCellsMatch and DestroyNeighbourCellsSpread all return an int,
        /// as ICell.Destroy does; fromCell can be left out only in Destroy.
        /// </summary>
        int Destroy(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null);
        int DestroyNeighbourCellsMatch(BonusTriggerList triggerList, ICell fromCell);
        int DestroyNeighbourCellsSpread(BonusTriggerList triggerList, ICell fromCell);
        void OnDestroyed(ICellDestroyParam param);
        void OnCellStateChange(eCellState state);
        void OnAddToCell(ICell cell);
        void OnRemoveFromCell(ICell cell);
    }
}
