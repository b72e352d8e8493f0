/*
 * Sets off a single bomb, either from a chip (Trigger) or as an effect with no chip
 * (TriggerEffect). Both record the bomb, lock the area through LockBlast, raise the fire event and
 * hand the rings to HitBlast. These two statics are also used by BonusBombBomb and must be paired:
 * the locks LockBlast puts on each cell are owned by the cell at pos, and HitBlast lifts them ring
 * by ring as it destroys the cells.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// A bomb charges for BombAnimFrame, then its blast spreads ring by ring: the centre after
    /// BombWaveDelayFrame, each next ring BombIntervalByWaveFrame later. A Normal blast reaches two
    /// cells in a diamond, a Square (chained) one the 5x5 square, a Big one (bomb + bomb) the 7x7.
    /// </summary>
    public class BonusTriggerBomb : BonusTrigger
    {
        public override void Trigger(ICellContainer container, Position pos, ICellChip chip, ICellChip swapChip, BonusTriggerList triggerList)
        {
            // A list that has already fired something is copied, so this bomb's entries leave the
            // caller's list unchanged; a fresh list (LastTriggerType None) is used as it is.
            if (triggerList == null)
                triggerList = BonusTriggerList.New();
            else if (triggerList.LastTriggerType != eBonusTriggerType.None)
                triggerList = triggerList.Clone();
            triggerList.Add(pos, eBonusTriggerType.Bomb);
            CheckAddInfection(triggerList, container.GetCell(pos));

            List<List<ICell>> rings = LockBlast(container, pos, triggerList.BombExplodeType);
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusBombFire(pos, chip, AllCells(rings), triggerList.BombExplodeType);
            // The chip's charge, BombAnimFrame, comes before the wave delay; TriggerEffect below
            // has no chip and skips it.
            HitBlast(container, pos, rings, triggerList, Match3Config.BombAnimFrame + Match3Config.BombWaveDelayFrame, EndTrigger);
        }

        public override void TriggerEffect(ICellContainer container, Position pos, EBonusType bonusType, BonusTriggerList triggerList)
        {
            // Unlike in Trigger, any given list is copied here.
            triggerList = triggerList == null ? BonusTriggerList.New() : triggerList.Clone();
            triggerList.Add(pos, eBonusTriggerType.Bomb);
            CheckAddInfection(triggerList, container.GetCell(pos));

            List<List<ICell>> rings = LockBlast(container, pos, triggerList.BombExplodeType);
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusBombFireEffect(pos, AllCells(rings), triggerList.BombExplodeType);
            HitBlast(container, pos, rings, triggerList, Match3Config.BombWaveDelayFrame, EndTrigger);
        }

        /// <summary>The blast's cells by ring (ring 0 is the centre), locked against falling and swapping.</summary>
        public static List<List<ICell>> LockBlast(ICellContainer container, Position pos, eBombExplodeType explodeType)
        {
            // Every type but Big has radius 2, so any type other than Normal or Big covers the
            // full 5x5.
            int radius = explodeType == eBombExplodeType.Big ? 3 : 2;
            ICell originalCell = container.GetCell(pos);
            List<List<ICell>> rings = new List<List<ICell>>();
            for (int i = 0; i <= radius; i++)
                rings.Add(new List<ICell>());
            for (int dx = -radius; dx <= radius; dx++)
            {
                for (int dy = -radius; dy <= radius; dy++)
                {
                    // Ring is the Chebyshev distance, so the square's rings hold 1, 8, 16 and 24
                    // cells. The Normal filter below keeps 13 cells (1 + 8 + 4), because the
                    // diagonal neighbours have a Manhattan distance of only 2.
                    int ring = System.Math.Max(System.Math.Abs(dx), System.Math.Abs(dy));
                    if (explodeType == eBombExplodeType.Normal && System.Math.Abs(dx) + System.Math.Abs(dy) > radius)
                        continue;
                    Cell cell = container.GetCell(pos.Transform(dx, dy));
                    // Missing cells are left out, so a blast at the board's edge has shorter
                    // rings, and a ring can be empty.
                    if (cell == null)
                        continue;
                    if (originalCell != null)
                    {
                        cell.LockFallingBy(originalCell);
                        cell.LockSwapBy(originalCell);
                    }
                    rings[ring].Add(cell);
                }
            }
            return rings;
        }

        /// <summary>After delayFrame hits the rings outward, one every BombIntervalByWaveFrame, then calls onEnd.</summary>
        public static void HitBlast(ICellContainer container, Position pos, List<List<ICell>> rings, BonusTriggerList triggerList, int delayFrame, System.Action onEnd)
        {
            // Looked up the same way as in LockBlast, so the unlocks name the same owner as the
            // locks.
            ICell originalCell = container.GetCell(pos);
            HashSet<Position> area = new HashSet<Position>();
            foreach (ICell cell in AllCells(rings))
                area.Add(cell.Pos);
            int next = 0;
            IFrameActionIndex action = null;
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                // The action is captured so the repeating callback can remove itself when it is
                // done.
                action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () =>
                {
                    // This check comes before any hit, so onEnd runs one tick after the last ring;
                    // for example, a Big blast's four rings take five ticks.
                    if (next >= rings.Count)
                    {
                        action.Remove();
                        onEnd();
                        return;
                    }
                    foreach (ICell cell in rings[next])
                    {
                        if (originalCell != null)
                        {
                            cell.UnLockFallingBy(originalCell);
                            cell.UnLockSwapBy(originalCell);
                        }
                        // Ring 0 gets no wave event; only the outer rings do.
                        if (next > 0)
                            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusBombFireWave(cell, pos);
                        // The mask tells the destroy which of the cell's sides face other blast
                        // cells.
                        BonusHelper.EnterDestroyState(container, cell, eCellDestroyType.DestroyByBomb, pos,
                            Match3Config.CellDestroyLockFrame, triggerList, WallMask(cell.Pos, area));
                    }
                    next++;
                }, Match3Config.BombIntervalByWaveFrame);
            }, delayFrame);
        }

        /// <summary>Bits 0-3 (up, right, down, left) for the walls shared with other blasted cells.</summary>
        private static int WallMask(Position pos, HashSet<Position> area)
        {
            // For example, the centre has all four neighbours in the area and gets 15, while the
            // tip (2,0) of a Normal diamond has only (1,0) inside and gets a single bit.
            int mask = 0;
            for (int side = 0; side < Position.Direction.Length; side++)
                if (area.Contains(pos + Position.Direction[side]))
                    mask |= 1 << side;
            return mask;
        }

        /// <summary>
        /// The cells are flattened in ring order, centre first.
        /// </summary>
        private static ICell[] AllCells(List<List<ICell>> rings)
        {
            List<ICell> all = new List<ICell>();
            foreach (List<ICell> ring in rings)
                all.AddRange(ring);
            return all.ToArray();
        }
    }
}
