/*
 * Collects cell-level events, such as chip spawn, drop, grade loss, destruction, swap, selection,
 * conveyor moves and henhouse births, behind Raise methods. Each method forwards its arguments,
 * including any defaults, to one event and does nothing when no handler is attached. The class
 * stores nothing besides the handler lists. A handler that throws stops the later handlers and
 * sends the exception back to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PBConfig = SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 用于处理格子逻辑相关事件的回调代理容器，与LevelLogicDelegate的区别在于，LevelLogicDelegate用于全生命周期观察，
    /// CellLogicDelegate偏向于某个部件或技能对于表现的响应。
    /// 
    /// CellLogicDelegate规定的事件更加偏融合化，有底层的通用事件（比如消除），也有偏上层的事件（比如竖闪）。
    /// 底层事件规范了参数的传递规范，方便解耦。而上层事件，会混合通用参数和半自定义参数，使得底层逻辑可以通过上层实现上层的扩展性。
    /// </summary>
    public class CellLogicDelegate : SingletonDestroyOnLoad<CellLogicDelegate>
    {
               //------------------------------ 通用事件和回调定义 ------------------------------//
        public event CellChipSpawn OnCellChipSpawn;
        public event CellChipSpawnFromBirthPoint OnCellChipSpawnFromBirthPoint;
        public event CellChipDrop OnCellChipDrop;
        public event CellChipDropEnd OnCellChipDropEnd;
        public event CellChipMinusGrade OnCellChipMinusGrade;
        public event CellChipDestroy OnCellChipDestroy;
        public event CellStateChange OnCellStateChange;
        public event CellChipSwap OnCellChipSwap;
        public event Action<Position?, bool, bool> onCellSelect;
        public event CellBlanketCarpet OnCellBlanketCarpet;
        /// <summary>
        /// Raises the lowercase onCellSelect event. The nullable position lets handlers receive no
        /// cell, and isPress stays false unless the caller passes true.
        /// </summary>
        public void RaiseCellSelect(Position? position, bool isSelected, bool isPress = false)
        {
            onCellSelect?.Invoke(position, isSelected, isPress);
        }


        /// <summary>
        /// Callers that leave out the spawn type send eSpawnType.Default to handlers.
        /// </summary>
        public void RaiseCellChipSpawn(ICell cell, ICellChip chip, eSpawnType type = eSpawnType.Default)
        {
            OnCellChipSpawn?.Invoke(cell, chip, type);
        }
        public void RaiseCellChipSpawnFromBirthPoint(ICell cell, ICellChip chip, IMoveProgress moveProgress)
        {
            OnCellChipSpawnFromBirthPoint?.Invoke(cell, chip, moveProgress);
        }
        public void RaiseCellChipDropEnd(ICell cell, ICellChip[] chips, int endFrame)
        {
            OnCellChipDropEnd?.Invoke(cell, chips, endFrame);
        }
        /// <summary>
        /// beginFrame, animFrame and the move progress object pass through unchanged, and the chips
        /// array reaches handlers by reference.
        /// </summary>
        public void RaiseCellChipDrop(ICell cell, ICellChip[] chips, int beginFrame, int animFrame, IMoveProgress moveProgress)
        {
            OnCellChipDrop?.Invoke(cell, chips, beginFrame, animFrame, moveProgress);
        }
        /// <summary>
        /// Here fromCell is the second argument, whereas RaiseCellChipDestroy takes it last and
        /// defaults it to null.
        /// </summary>
        public void RaiseCellChipMinusGrade(ICell cell, ICell fromCell, ICellChip chip, ICellDestroyParam param)
        {
            OnCellChipMinusGrade?.Invoke(cell, fromCell, chip, param);
        }
        /// <summary>
        /// When the caller gives no source cell, handlers receive null for fromCell.
        /// </summary>
        public void RaiseCellChipDestroy(ICell cell, ICellChip chip, ICellDestroyParam param, ICell fromCell = null)
        {
            OnCellChipDestroy?.Invoke(cell, chip, param, fromCell);
        }
        public void RaiseCellStateChange(ICell cell)
        {
            OnCellStateChange?.Invoke(cell);
        }
        /// <summary>
        /// The success flag and the blocked flag are both passed as the caller sets them; this
        /// method does not relate one to the other.
        /// </summary>
        public void RaiseCellChipSwap(ICell cell1, ICell cell2, bool isSuccess, int beginFrame, int animFrame,bool isSwapBlocked)
        {
            OnCellChipSwap?.Invoke(cell1, cell2, isSuccess, beginFrame, animFrame,isSwapBlocked);
        }
        public event Action<ChipWall> OnPipesDamage;
        public void RaisePipesDamage(ChipWall pipes)
        {
            OnPipesDamage?.Invoke(pipes);
        }

        /// <summary>
        /// 传送带移动
        /// </summary>
        public event CellConveyorBeltBeginMove OnCellConveyorBeltBeginMove;
        /// <summary>
        /// Handlers receive the same list objects the caller built; nothing is copied here, and the
        /// list lengths are not checked.
        /// </summary>
        public void RaiseCellConveyorBeltBeginMove(List<ICell> fromCells, List<ICell> toCells, List<List<ICellChip>> moveChips, int beginFrame, int animFrame)
        {
            OnCellConveyorBeltBeginMove?.Invoke(fromCells, toCells, moveChips, beginFrame, animFrame);
        }
        public event CellConveyorBeltEndMove OnCellConveyorBeltEndMove;
        public void RaiseCellConveyorBeltEndMove(List<ICell> fromCells, List<ICell> toCells)
        {
            OnCellConveyorBeltEndMove?.Invoke(fromCells, toCells);
        }

        /// <summary>
        /// 蜂巢创造
        /// </summary>
        public event CellHenhouseUpdateGrade OnCellHenhouseUpdateGrade;
        public void RaiseCellHenhouseUpdateGrade(ICellChip henhouseChip)
        {
            OnCellHenhouseUpdateGrade?.Invoke(henhouseChip);
        }
        public event CellHenhouseBirthChip OnCellHenhouseBirthChip;
        /// <summary>
        /// Forwards the henhouse chip, the new chip, the replaced chip and the two frame values, in
        /// that order.
        /// </summary>
        public void RaiseCellHenhouseBirthChip(ICellChip henhouseChip, ICellChip newChip, ICellChip replaceChip,
            int beginFrame, int animFrame)
        {
            OnCellHenhouseBirthChip?.Invoke(henhouseChip, newChip, replaceChip, beginFrame, animFrame);
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        public event CellUseBooster OnCellUseBooster;
        /// <summary>
        /// Both cells default to null and isSuccess defaults to true, so a call with only the
        /// booster type reports a success with no cells.
        /// </summary>
        public void RaiseCellUseBooster(eBoosterType boosterType, ICell cell1 = null, ICell cell2 = null, bool isSuccess = true)
        {
            OnCellUseBooster?.Invoke(boosterType, cell1, cell2, isSuccess);
        }

        //------------------------------ 定制事件和回调定义 ------------------------------//
        public void RaiseCellBlanketCarpet(ICell cell, ICell fromCell, eCellDestroyType desType, int desPriority = 0)
        {
            // desPriority is 0 when the caller leaves it out.
            OnCellBlanketCarpet?.Invoke(cell, fromCell, desType, desPriority);
        }
    }
}
