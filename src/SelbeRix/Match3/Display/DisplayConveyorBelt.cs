/*
 * Conveyor belt chips: OnStart rotates this display to face along the belt, using the next cell in
 * the chain or, failing that, the previous one. Two Move overloads carry objects one belt step.
 * The first sends each chip's display through its MoveController to the target cell. The second
 * moves a group of Spine instances together in a per-frame action registered on FrameSchedule,
 * keeping each at its starting offset so all belts stay in step.
 */
using UnityEngine;
using SelbeRix.Match3.Display;
using System.Collections.Generic;
using Nirvana;
using SelbeRix.Config;
using SelbeRix.Match3;

namespace SelbeRix.Match3.Display
{
    // 传送带棋子
    public class DisplayConveyorBelt : DisplayChip
    {
        private Dictionary<uint, DisplayChipSetController> _chipSetControllers = new Dictionary<uint, DisplayChipSetController>();

        public override void OnStart()
        {
            base.OnStart();
            // Assumes the chip model is a ChipConveyorBelt with Next and Prev cells. If neither is
            // an orthogonal neighbour, the rotation is left unchanged.
            ChipConveyorBelt chip = ChipOwner as ChipConveyorBelt;
            if (IsNeighborPos(chip.Cell.Pos, chip.Next.Cell.Pos))
            {
                SetRotation(chip.Cell.Pos, chip.Next.Cell.Pos);
            }
            else if (IsNeighborPos(chip.Cell.Pos, chip.Prev.Cell.Pos))
            {
                SetRotation(chip.Prev.Cell.Pos, chip.Cell.Pos);
            }
        }

        private bool IsNeighborPos(Position pos1, Position pos2)
        {
            // Only the four orthogonal neighbours count; diagonals do not.
            return pos1.IsLeftNeighborOf(pos2) || pos1.IsRightNeighborOf(pos2) || pos1.IsUpNeighborOf(pos2) || pos1.IsDownNeighborOf(pos2);
        }

        /// <summary>
        /// Turns the direction from pos1 to pos2 into a z rotation: right 0, up 90, left 180, down
        /// 270 degrees.
        /// </summary>
        private void SetRotation(Position pos1, Position pos2)
        {
            if (pos2.IsRightNeighborOf(pos1))
            {
                transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else if (pos2.IsLeftNeighborOf(pos1))
            {
                transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            }
            else if (pos2.IsUpNeighborOf(pos1))
            {
                transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            }
            else if (pos2.IsDownNeighborOf(pos1))
            {
                transform.rotation = Quaternion.Euler(0f, 0f, 270f);
            }
        }

        public void Move(ICell fromCell, ICell toCell, List<ICellChip> moveChips, int beginFrame, int animFrame)
        {
            for (int i = 0; i < moveChips.Count ; i++)
            {
                // Chips with no display object in DisplayContent are skipped; the rest travel over
                // animFrame frames to the world position of toCell.
                DisplayChip chip = DisplayContent.Inst.GetChipObj(moveChips[i]);
                if (chip != null)
                {
                    chip.MoveController.MoveTo(animFrame, LevelDisplayController.Inst.GetPos(toCell));
                }
                    
            }
        }
        // spine版本的传送带棋子移动，保证多个传送带的spine同步
        public void Move(ICell fromCell, ICell toCell, List<GameInstance> spines, int beginFrame, int animFrame)
        {
            Vector3 BeginPos = LevelDisplayController.Inst.GetPos(fromCell);
            Vector3 DestPos = LevelDisplayController.Inst.GetPos(toCell);
            List<Vector3> diffPoses = new List<Vector3>();
            for (int i = 0; i < spines.Count; i++)
            {
                // Each instance's offset from the start cell is captured once, at call time, and
                // re-added every frame, so spines that began off-centre keep their spacing.
                diffPoses.Add(spines[i].transform.position - BeginPos);
            }
            IFrameActionIndex index = null;
            index = FrameSchedule.Inst.RegisterDisplayAction(() =>
            {
                int passFrame = FrameSchedule.Inst.FrameCount - beginFrame;
                // 算出运行时间
                // Time.time 帧即使在同一固定帧中，仍然是递增的，至多是比FixedTime时间大
                float passTime = passFrame * Time.fixedDeltaTime + Time.time - Time.fixedTime;
                float totalTime = animFrame * Time.fixedDeltaTime;
                float curve = passTime / totalTime;
                // Once past the end, the action unregisters itself but still applies one last
                // clamped step, so every spine lands exactly on its destination offset.
                if (curve > 1f)
                {
                    index.Remove();
                    curve = 1f;
                }
                for (int i = 0; i < spines.Count; i++)
                {
                    spines[i].RootTransform.position = Vector3.Lerp(BeginPos, DestPos, curve) + diffPoses[i];
                }
            });
        }
    }
}
