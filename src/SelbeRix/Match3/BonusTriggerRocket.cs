/*
 * Fires horizontal or vertical rocket bonuses on a match-3 board by locking the cells in the
 * rocket's path, then destroying them outward over successive scheduled frames. Trigger (a chip
 * activating) and TriggerEffect (an effect-only activation) pick an axis, which is perpendicular
 * to the previous rocket in the chain when there was one, and pass control to an inner method.
 * That method records the trigger and calls LockHRocket or LockVRocket to gather and lock cells
 * into a list and two queues. It then raises a fire or effect event with the beam's end positions
 * and, after a configured delay, calls TriggerRocket. TriggerRocket registers a repeating frame
 * action that unlocks and destroys cells, at most one per queue per tick, until everything is
 * drained.
 */
using System.Collections.Generic;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3 {

/// <summary>
/// Rocket bonus trigger; the static offset tables below are indexed in step with the order in which
/// LockHRocket and LockVRocket add neighbour cells, so each table must stay aligned with its
/// wall-mask partner.
/// </summary>
public class BonusTriggerRocket : BonusTrigger
{
    public BonusTriggerRocket()
        :base()
    {
    }

    /// <summary>
    /// Chooses the axis: after a vertical rocket in the chain this fires horizontally, and after a
    /// horizontal one it fires vertically, so a rocket set off by another crosses it. Only when the
    /// last trigger was neither rocket type does the chip's bonus_type decide, and anything other
    /// than Bonus_HRocket goes vertical.
    /// </summary>
    public override void Trigger(ICellContainer container, Position pos, ICellChip chip, ICellChip swapChip, BonusTriggerList triggerList)
    {
        // A null list starts a new chain; a list whose last trigger type is None is used as
        // passed, and any other list is replaced by its Clone() before flags and triggers are
        // added.
        if (triggerList == null)
        {
            triggerList = BonusTriggerList.New();
        }
        else if (triggerList.LastTriggerType != eBonusTriggerType.None)
        {
            triggerList = triggerList.Clone();
        }
        // Set before locking so the lock methods put the rocket's own cell at the head of the
        // first queue, where TriggerRocket destroys it on the first tick.
        triggerList.RocketIncludeSelf = true;
        EBonusType type = chip.Data.bonus_type;
        if (triggerList.LastTriggerType == eBonusTriggerType.VRocket)
        {
            InnerTriggerHRocket(container, pos, chip, triggerList);
        }
        else if(triggerList.LastTriggerType == eBonusTriggerType.HRocket)
        {
            InnerTriggerVRocket(container, pos, chip, triggerList);
        }
        else if(type == EBonusType.Bonus_HRocket)
        {
            InnerTriggerHRocket(container, pos, chip, triggerList);
        }
        else
        {
            InnerTriggerVRocket(container, pos, chip, triggerList);
        }
    }

    /// <summary>
    /// Uses the same axis choice as Trigger, but takes the bonus type as an argument and has no
    /// chip. Unlike Trigger, it clones any list it is given and leaves RocketIncludeSelf as the
    /// list carries it.
    /// </summary>
    public override void TriggerEffect(ICellContainer container, Position pos, EBonusType bonusType, BonusTriggerList triggerList)
    {
        if (triggerList == null)
        {
            triggerList = BonusTriggerList.New();
        }
        else
        {
            triggerList = triggerList.Clone();
        }

        if (triggerList.LastTriggerType == eBonusTriggerType.VRocket)
        {
            TriggerHRocketEffect(container, pos, triggerList);
        }
        else if(triggerList.LastTriggerType == eBonusTriggerType.HRocket)
        {
            TriggerVRocketEffect(container, pos, triggerList);
        }
        else if (bonusType == EBonusType.Bonus_HRocket)
        {
            TriggerHRocketEffect(container, pos, triggerList);
        }
        else
        {
            TriggerVRocketEffect(container, pos, triggerList);
        }
    }

    /// <summary>
    /// Four diagonal offsets used when RocketIncludeNear is set; entry i pairs by index with
    /// _nearWallMasks[i] in TriggerRocket.
    /// </summary>
    static Position[] _nearCellsPoses =
        new Position[] {
            new Position(-1, 1),
            new Position(1, 1),
            new Position(-1, -1),
            new Position(1, -1),
        };
    //上左进，下右出
    //上右进，下左出
    //下右进，上左出
    //下左进，上右出
    static int[] _nearWallMasks =
        new int[]{
            (1 << 1) | (1 << 2),
            (1 << 2) | (1 << 3),
            (1 << 0) | (1 << 1),
            (1 << 0) | (1 << 3),
        };
    /// <summary>
    /// Offsets for RocketIncludeCross on a horizontal rocket: the two vertical neighbours, then the
    /// four diagonals, each paired by index with _crossHorWallMasks. The vertical table below lists
    /// the two horizontal neighbours first instead.
    /// </summary>
    static Position[] _crossHorCellsPoses =
        new Position[] {
            new Position(0, 1),
            new Position(0, -1),
            new Position(-1, 1),
            new Position(1, 1),
            new Position(-1, -1),
            new Position(1, -1),
        };
    //上左进，下右出(separate fireLeft)
    //上右进，下左出(separate fireRight)
    //下右进，上左出(separate fireLeft)
    //下左进，上右出(separate fireRight)
    //上左进，上右出(separate fireRight)
    //下右进，下左出(separate fireLeft)
    static int[] _crossHorWallMasks =
        new int[]{
            (1 << 1) | (1 << 2) | (1 << 3),
            (1 << 0) | (1 << 1) | (1 << 3),
            (1 << 1) | (1 << 2),
            (1 << 2) | (1 << 3),
            (1 << 0) | (1 << 1),
            (1 << 0) | (1 << 3),
        };

    static Position[] _crossVelCellsPoses =
        new Position[] {
            new Position(-1, 0),
            new Position(1, 0),
            new Position(-1, 1),
            new Position(1, 1),
            new Position(-1, -1),
            new Position(1, -1),
    };
    /// <summary>
    /// Wall masks for the vertical cross offsets, matched by index to _crossVelCellsPoses; like
    /// every table here, they use only bits 0 to 3.
    /// </summary>
    static int[] _crossVelWallMasks =
        new int[]{
            (1 << 0) | (1 << 1) | (1 << 2),
            (1 << 0) | (1 << 2) | (1 << 3),
            (1 << 1) | (1 << 2),
            (1 << 2) | (1 << 3),
            (1 << 0) | (1 << 1),
            (1 << 0) | (1 << 3),
    };

    /// <summary>
    /// Builds the wall mask passed to EnterDestroyState for a cell on the beam line. A horizontal
    /// rocket sets only bits 1 and 3, and a vertical one only bits 0 and 2. The rocket's own row or
    /// column position gets both bits. A cell further along gets the bit for its side of the
    /// origin, plus the other bit only when its first destroyable chip is absent or doesn't block
    /// damage. Example: horizontal, pos.X = 2, target X = 5; a blocking chip gives 1 &lt;&lt; 3 =
    /// 8, otherwise 8 | 2 = 10.
    /// </summary>
    public static int JudgeRocketDestroyWallMask(ICellContainer container, Position pos, ICell targetCell, bool isHorRocket)
    {
        int wallMask = 0;
        // True when there is no destroyable chip or when it lets damage through; this is the same
        // test the lock scans use to decide where to stop.
        bool couldMove = targetCell.FirstDestroyableChip == null || !targetCell.FirstDestroyableChip.CouldBlockDamageThrough;
        if (isHorRocket)
        {
            if (pos.X == targetCell.Pos.X)
            {
                wallMask = (1 << 1) | (1 << 3);
            }
            else if(pos.X < targetCell.Pos.X)
            {
                wallMask = (1 << 3);

                if (couldMove)
                {
                    wallMask = wallMask | (1 << 1);
                }
            }
            else
            {
                wallMask = (1 << 1);
                if (couldMove)
                {
                    wallMask = wallMask | (1 << 3);
                }
            }
        }
        else
        {
            // The vertical case compares Y: cells above the origin (larger Y) get bit 2, cells
            // below get bit 0, and the other bit is added only for non-blocking cells.
            if (pos.Y == targetCell.Pos.Y)
            {
                wallMask = (1 << 0) | (1 << 2);
            }
            else if (pos.Y < targetCell.Pos.Y)
            {
                wallMask = (1 << 2);
                if (couldMove)
                {
                    wallMask = wallMask | (1 << 0);
                }
            }
            else
            {
                wallMask = (1 << 0);
                if (couldMove)
                {
                    wallMask = wallMask | (1 << 2);
                }
            }
        }
        return wallMask;
    }

    /// <summary>
    /// Registers a frame action that runs at RocketHitIntervalFrame spacing and removes itself once
    /// cells0, cells1 and cells2 are all empty. Each tick dequeues at most one entry from each
    /// queue, and both queues start with the origin or a null, so the two beams advance one
    /// distance step per tick in lockstep. Null entries stand for missing cells but still use up a
    /// tick. Each handled cell is first released from the origin cell's falling and swap locks,
    /// then put into a rocket-type destroy state.
    /// </summary>
    public static void TriggerRocket(ICellContainer container, Position pos, List<ICell> cells0, Queue<ICell> cells1, Queue<ICell> cells2, BonusTriggerList triggerList, bool isHRocket)
    {
        ICell originalCell = container.GetCell(pos, true);
        IFrameActionIndex action = null;
        bool firstFrame = false;
        // Two pooled lists, one per direction, are reused for every tick's infection lookup and go
        // back to the pool only when the action ends.
        List<PBChip> lst1 = CellInfect.GetCahchedList();
        List<PBChip> lst2 = CellInfect.GetCahchedList();
        action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () =>
        {
            // Cleanup runs inside the action, on the first tick that finds all three collections
            // empty.
            if (cells0.Count <= 0 && cells1.Count <= 0 && cells2.Count <= 0)
            {
                action.Remove();
                CellInfect.ReleaseCachedList(lst1);
                CellInfect.ReleaseCachedList(lst2);
                return;
            }

            if (triggerList.RocketIncludeNear && (cells0.Count > 0))
            {
                // Near cells wait one tick: the first tick only sets firstFrame, and the next tick
                // destroys all of them at once and clears the list.
                if (!firstFrame)
                {
                    firstFrame = true;
                }
                else
                {
                    for (int n = 0; n < cells0.Count; n++)
                    {
                        if (cells0[n] != null)
                        {
                            cells0[n].UnLockFallingBy(originalCell);
                            cells0[n].UnLockSwapBy(originalCell);
                            // n is the position in cells0, which matches the order of
                            // _nearCellsPoses because the lock methods add an entry for every
                            // offset, null or not.
                            int destroyWallMask = _nearWallMasks[n];
                            BonusHelper.EnterDestroyState(
                                container as ChessBoard,
                                cells0[n],
                                isHRocket ? eCellDestroyType.DestroyByHRocket : eCellDestroyType.DestroyByVRocket,
                                pos,
                                Match3Config.CellDestroyLockFrame,
                                triggerList,
                                destroyWallMask);
                        }
                    }
                    cells0.Clear();
                }
            }
            else if (triggerList.RocketIncludeCross && (cells0.Count > 0))
            {
                // Unlike near cells, cross neighbours are all destroyed on the very first tick.
                for (int n = 0; n < cells0.Count; n++)
                {
                    if (cells0[n] != null)
                    {
                        cells0[n].UnLockFallingBy(originalCell);
                        cells0[n].UnLockSwapBy(originalCell);
                        // Picks the table for the rocket's axis, since the cross offsets differ
                        // between horizontal and vertical rockets.
                        int destroyWallMask = isHRocket ? _crossHorWallMasks[n] : _crossVelWallMasks[n];
                        BonusHelper.EnterDestroyState(
                            container as ChessBoard,
                            cells0[n],
                            isHRocket ? eCellDestroyType.DestroyByHRocket : eCellDestroyType.DestroyByVRocket,
                            pos,
                            Match3Config.CellDestroyLockFrame,
                            triggerList,
                            destroyWallMask);
                    }
                }
                cells0.Clear();
            }

            // First queue: left for a horizontal rocket, top for a vertical one, headed by the
            // rocket's own cell when RocketIncludeSelf was set.
            if (cells1.Count > 0)
            {
                ICell cell = cells1.Dequeue();
                if (cell != null)
                {
                    cell.UnLockFallingBy(originalCell);
                    cell.UnLockSwapBy(originalCell);
                    int destroyWallMask = JudgeRocketDestroyWallMask(container, pos, cell, isHRocket);

                    // Infections from this cell's explosion are gathered into lst1 and set on
                    // triggerList only around this EnterDestroyState call, then cleared so the
                    // next cell does not inherit them.
                    CellInfect.GetInfection(cell, CellInfect.InfectType.Explode, lst1);
                    triggerList.SetTempInfections(lst1);
                    BonusHelper.EnterDestroyState(
                        container as ChessBoard,
                        cell,
                        isHRocket ? eCellDestroyType.DestroyByHRocket : eCellDestroyType.DestroyByVRocket,
                        pos,
                        Match3Config.CellDestroyLockFrame,
                        triggerList,
                        destroyWallMask);
                    triggerList.ClearTempInfections();
                }
            }
            // Second queue: right or bottom, headed by a null, so its first real cell comes on the
            // second tick, the same tick the first queue reaches distance one.
            if (cells2.Count > 0)
            {
                ICell cell = cells2.Dequeue();
                if (cell != null)
                {
                    cell.UnLockFallingBy(originalCell);
                    cell.UnLockSwapBy(originalCell);
                    int destroyWallMask = JudgeRocketDestroyWallMask(container, pos, cell, isHRocket);

                    CellInfect.GetInfection(cell, CellInfect.InfectType.Explode, lst2);
                    triggerList.SetTempInfections(lst2);
                    BonusHelper.EnterDestroyState(
                        container as ChessBoard,
                        cell,
                        isHRocket ? eCellDestroyType.DestroyByHRocket : eCellDestroyType.DestroyByVRocket,
                        pos,
                        Match3Config.CellDestroyLockFrame,
                        triggerList,
                        destroyWallMask);
                    triggerList.ClearTempInfections();
                }
            }
        }, Match3Config.RocketHitIntervalFrame);
    }

    /// <summary>
    /// Collects and locks the cells a horizontal rocket at pos will hit. Each non-null cell
    /// gathered is locked against falling and swapping with the origin cell as owner, so
    /// TriggerRocket can unlock it just before destroying it. leftCells holds the origin (or null)
    /// followed by X - 1, X - 2, ..., and rightCells holds a null followed by X + 1, X + 2, ....
    /// Each scan stays inside container.ActiveRect (xMin inclusive, xMax exclusive) and stops after
    /// the first cell whose first destroyable chip blocks damage. Missing cells enqueue null and
    /// don't stop the scan.
    /// </summary>
    public static void LockHRocket(ICellContainer container, Position pos, out List<ICell> nearCells, out Queue<ICell> leftCells, out Queue<ICell> rightCells, BonusTriggerList triggerList)
    {
        ICell originalCell = container.GetCell(pos, true);
        nearCells = new List<ICell>();
        leftCells = new Queue<ICell>();
        rightCells = new Queue<ICell>();

        if (triggerList.RocketIncludeSelf)
        {
            originalCell.LockFallingBy(originalCell);
            originalCell.LockSwapBy(originalCell);
            leftCells.Enqueue(originalCell);
        }
        else
        {
            leftCells.Enqueue(null);
        }

        // The leading null keeps index k of both queues at distance k from pos.
        rightCells.Enqueue(null);

        if (triggerList.RocketIncludeNear)
        {
            // Every offset adds an entry, null when there is no cell, so indices stay matched to
            // the wall-mask tables.
            for (int i = 0; i < _nearCellsPoses.Length; ++i)
            {
                Cell cell = container.GetCell(pos + _nearCellsPoses[i], true);
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    cell.LockSwapBy(originalCell);
                }
                nearCells.Add(cell);
            }
        }
        // When both flags are set, the cross cells are appended after the four near cells in the
        // same list.
        if(triggerList.RocketIncludeCross)
        {
            for (int i = 0; i < _crossHorCellsPoses.Length; ++i)
            {
                Cell cell = container.GetCell(pos + _crossHorCellsPoses[i], true);
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    cell.LockSwapBy(originalCell);
                }
                nearCells.Add(cell);
            }
        }
        //左
        for (int y = pos.X - 1; y >= container.ActiveRect.xMin; --y)
        {
            Position targetPos = new Position(y, pos.Y);
            Cell cell = container.GetCell(targetPos, true );
            if (cell != null)
            {
                cell.LockFallingBy(originalCell);
                cell.LockSwapBy(originalCell);
                leftCells.Enqueue(cell);

                // The blocking cell is enqueued before the break, so it is hit but shields the
                // cells behind it.
                if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                {
                    break;
                }
            }
            else
            {
                leftCells.Enqueue(null);
            }
        }
        //右
        for (int y = pos.X + 1; y < container.ActiveRect.xMax; ++y)
        {
            Position targetPos = new Position(y, pos.Y);
            Cell cell = container.GetCell(targetPos, true);
            if (cell != null)
            {
                cell.LockFallingBy(originalCell);
                cell.LockSwapBy(originalCell);
                rightCells.Enqueue(cell);

                if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                {
                    break;
                }
            }
            else
            {
                rightCells.Enqueue(null);
            }
        }
    }

    /// <summary>
    /// Fires a horizontal rocket from a chip: records an HRocket trigger at pos, locks the path,
    /// raises the fire event with the beam's end positions, and after RocketExplodeDelayFrame
    /// starts TriggerRocket. EndTrigger runs as soon as that per-tick action is registered, while
    /// cells keep being destroyed on later ticks.
    /// </summary>
    void InnerTriggerHRocket(ICellContainer container, Position pos, ICellChip chip, BonusTriggerList triggerList)
    {
        triggerList.Add(pos, eBonusTriggerType.HRocket);

        CheckAddInfection(triggerList, container.GetCell(pos));

        List<ICell> nearCells;
        Queue<ICell> leftCells;
        Queue<ICell> rightCells;
        LockHRocket(container, pos, out nearCells, out leftCells, out rightCells, triggerList);

        // The queue count minus the head entry gives the reach. Example: pos.X = 4, with cells at
        // X 3 and 2 where 2 blocks, gives leftCells [origin, 3, 2], count 3, so leftX = 4 - 2 = 2.
        int leftX = pos.X - (leftCells.Count - 1);
        int rightX = pos.X + (rightCells.Count - 1);
        SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusHRoketFire(pos, chip, new Position(leftX, pos.Y), new Position(rightX, pos.Y));
        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
        {
            TriggerRocket(container, pos, nearCells, leftCells, rightCells, triggerList, true);
            EndTrigger();
        }, Match3Config.RocketExplodeDelayFrame);
    }

    /// <summary>
    /// Effect-only variant: there is no chip, it raises the effect event instead of the fire event,
    /// and it waits RocketHitDelayFrame rather than RocketExplodeDelayFrame.
    /// </summary>
    void TriggerHRocketEffect(ICellContainer container, Position pos, BonusTriggerList triggerList)
    {
        triggerList.Add(pos, eBonusTriggerType.HRocket);

        CheckAddInfection(triggerList, container.GetCell(pos));
        List<ICell> nearCells;
        Queue<ICell> leftCells;
        Queue<ICell> rightCells;
        LockHRocket(container, pos, out nearCells, out leftCells, out rightCells, triggerList);

        int leftX = pos.X - (leftCells.Count - 1);
        int rightX = pos.X + (rightCells.Count - 1);
        SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusHRoketEffect(pos, new Position(leftX, pos.Y), new Position(rightX, pos.Y));
        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
        {
            TriggerRocket(container, pos, nearCells, leftCells, rightCells, triggerList, true);
            EndTrigger();
        }, Match3Config.RocketHitDelayFrame);
    }

    /// <summary>
    /// Vertical counterpart of LockHRocket. topCells holds the origin (or null) followed by Y + 1,
    /// Y + 2, ... below yMax, and bottomCells holds a null followed by Y - 1, Y - 2, ... down to
    /// yMin inclusive; each scan ends after a blocking cell. The downward loop comes first in the
    /// code but fills bottomCells.
    /// </summary>
    public static void LockVRocket(ICellContainer container, Position pos, out List<ICell> nearCells, out Queue<ICell> topCells, out Queue<ICell> bottomCells, BonusTriggerList triggerList)
    {
        ICell originalCell = container.GetCell(pos, true);
        nearCells = new List<ICell>();
        topCells = new Queue<ICell>();
        bottomCells = new Queue<ICell>();

        if (triggerList.RocketIncludeSelf)
        {
            originalCell.LockFallingBy(originalCell);
            originalCell.LockSwapBy(originalCell);
            topCells.Enqueue(originalCell);
        }
        else
        {
            topCells.Enqueue(null);
        }

        bottomCells.Enqueue(null);

        if (triggerList.RocketIncludeNear)
        {
            for (int i = 0; i < _nearCellsPoses.Length; ++i)
            {
                Cell cell = container.GetCell(pos + _nearCellsPoses[i], true);
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    cell.LockSwapBy(originalCell);
                }
                nearCells.Add(cell);
            }
        }
        // Cross uses _crossVelCellsPoses: the horizontal neighbours plus the diagonals.
        if(triggerList.RocketIncludeCross)
        {
            for (int i = 0; i < _crossVelCellsPoses.Length; ++i)
            {
                Cell cell = container.GetCell(pos + _crossVelCellsPoses[i], true);
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    cell.LockSwapBy(originalCell);
                }
                nearCells.Add(cell);
            }
        }

        for (int x = pos.Y - 1; x >= container.ActiveRect.yMin; --x)
        {
            Position targetPos = new Position(pos.X, x);
            Cell cell = container.GetCell(targetPos, true);
            if (cell != null)
            {
                cell.LockFallingBy(originalCell);
                cell.LockSwapBy(originalCell);
                bottomCells.Enqueue(cell);

                if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                {
                    break;
                }
            }
            else
            {
                bottomCells.Enqueue(null);
            }
        }

        for (int x = pos.Y + 1; x < container.ActiveRect.yMax; ++x)
        {
            Position targetPos = new Position(pos.X, x);
            Cell cell = container.GetCell(targetPos, true);
            if (cell != null)
            {
                cell.LockFallingBy(originalCell);
                cell.LockSwapBy(originalCell);
                topCells.Enqueue(cell);

                if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                {
                    break;
                }
            }
            else
            {
                topCells.Enqueue(null);
            }
        }
    }

    /// <summary>
    /// Vertical version of InnerTriggerHRocket; topCells is passed as the first queue, so the
    /// origin is handled on the first tick from the top queue.
    /// </summary>
    void InnerTriggerVRocket(ICellContainer container, Position pos, ICellChip chip, BonusTriggerList triggerList)
    {
        triggerList.Add(pos, eBonusTriggerType.VRocket);

        CheckAddInfection(triggerList, container.GetCell(pos));

        List<ICell> nearCells;
        Queue<ICell> topCells;
        Queue<ICell> bottomCells;
        LockVRocket(container, pos, out nearCells, out topCells, out bottomCells, triggerList);
        // Example: pos.Y = 3, with the upward scan reaching Y 4, 5 and 6 and no blocker before
        // yMax = 7, gives a topCells count of 4, so topY = 3 + 3 = 6.
        int topY= pos.Y + (topCells.Count - 1);
        int bottomY = pos.Y - (bottomCells.Count - 1);
        SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusVRoketFire(pos, chip, new Position(pos.X, topY), new Position(pos.X, bottomY));
        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
        {
            TriggerRocket(container, pos, nearCells, topCells, bottomCells, triggerList, false);
            EndTrigger();
        }, Match3Config.RocketExplodeDelayFrame);
    }

    /// <summary>
    /// Vertical effect variant: there is no chip, it raises the effect event, and it waits
    /// RocketHitDelayFrame.
    /// </summary>
    void TriggerVRocketEffect(ICellContainer container, Position pos, BonusTriggerList triggerList)
    {
        triggerList.Add(pos, eBonusTriggerType.VRocket);

        CheckAddInfection(triggerList, container.GetCell(pos));

        List<ICell> nearCells;
        Queue<ICell> topCells;
        Queue<ICell> bottomCells;
        LockVRocket(container, pos, out nearCells, out topCells, out bottomCells, triggerList);
        int topY = pos.Y + (topCells.Count - 1);
        int bottomY = pos.Y - (bottomCells.Count - 1);
        SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusVRoketEffect(pos, new Position(pos.X, topY), new Position(pos.X, bottomY));
        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
        {
            TriggerRocket(container, pos, nearCells, topCells, bottomCells, triggerList, false);
            EndTrigger();
        }, Match3Config.RocketHitDelayFrame);
    }
}

}
