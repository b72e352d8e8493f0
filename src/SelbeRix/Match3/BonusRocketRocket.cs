/*
 * Fires two merged rockets as a cross, a horizontal and a vertical rocket from the same position.
 * Both lines are locked at once through LockHRocket and LockVRocket, whose near cells and
 * per-direction queues are reused when both rockets trigger after RocketRocketFireFrame, followed
 * by EndTrigger.
 */
using SelbeRix.Config;
using System.Collections.Generic;

namespace SelbeRix.Match3
{
    public class BonusRocketRocket : BonusCombine
    {
        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            BonusTriggerList triggerlist1 = BonusTriggerList.New();
            // Only the horizontal list sets RocketIncludeSelf; both lists set RocketIncludeNear.
            triggerlist1.RocketIncludeSelf = true;
            triggerlist1.RocketIncludeNear = true;
            triggerlist1.Add(pos, eBonusTriggerType.HRocket);
            CheckAddInfection(triggerlist1, cell2);

            // 锁住
            List<ICell> nearCell1;
            Queue<ICell> leftCells;
            Queue<ICell> rightCells;
            BonusTriggerRocket.LockHRocket(container, pos, out nearCell1, out leftCells, out rightCells, triggerlist1);

            // 计算两端位置
            int hCenterX = pos.X - (leftCells.Count - 1);
            int hCenterY = pos.X + (rightCells.Count - 1);

            // 纵向火箭造成的消除
            BonusTriggerList triggerlist2 = BonusTriggerList.New();
            triggerlist2.RocketIncludeNear = true;
            triggerlist2.Add(pos, eBonusTriggerType.VRocket);
            CheckAddInfection(triggerlist2, cell2);
            List<ICell> nearCell2;
            Queue<ICell> topCells;
            Queue<ICell> bottomCells;
            BonusTriggerRocket.LockVRocket(container, pos, out nearCell2, out topCells, out bottomCells, triggerlist2);

            // 计算两端位置
            int vCenterX = pos.Y + (topCells.Count - 1);
            int vCenterY = pos.Y - (bottomCells.Count - 1);

            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                BonusTriggerRocket.TriggerRocket(container, pos, nearCell1, leftCells, rightCells, triggerlist1, true);
                BonusTriggerRocket.TriggerRocket(container, pos, nearCell2, topCells, bottomCells, triggerlist2, false);
                EndTrigger();
            }, Match3Config.RocketRocketFireFrame);

            // The combine event is raised right away with the four end positions, while the
            // rockets fire only after the delay.
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRocketRocket(pos, chip1, chip2, new Position(hCenterX, pos.Y), new Position(hCenterY, pos.Y), new Position(pos.X, vCenterX), new Position(pos.X, vCenterY));
        }
    }
}
