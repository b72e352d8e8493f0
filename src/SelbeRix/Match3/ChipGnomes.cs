/*
 * Models gnome chips that form numbered chains by group id, with each gnome holding its index in
 * the chain. GetGroupGnomes walks board neighbours up and down the index order to gather a group,
 * and GetEuler gives a facing angle from the gnome's neighbours in the chain. Collect is triggered
 * when leaves on a gnome's cell are destroyed, and it releases the whole group once no live leaves
 * remain on any of the group's cells.
 */
using Config;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 小矮人 (一组小矮人的self为第一个出现的小矮人)
    /// </summary>
    public class ChipGnomes : ChipBase
    {
        /// <summary>
        /// Group cache built by GetGroupGnomes on the first call; each gnome keeps its own copy.
        /// </summary>
        List<ChipGnomes> list;

        public ChipGnomes(PBChip data, int grade, PBGroupInfo groupInfo) : base(data, grade)
        {
            Index = groupInfo.index;
            GroupId = groupInfo.group;
        }

        public int GroupId { get; set; }
        public int Index { get; set; }
        public bool IsHead { get { return Index == 0; } }
        /// <summary>
        /// The angle comes from a step along the chain: the head uses the step to next, and other
        /// gnomes use the step from pre. A step of (0,-1) gives 0, (0,1) gives 180, (1,0) gives 90,
        /// (-1,0) gives -90 and any other step gives 0. Example: pre at (3,4) and this gnome at
        /// (3,3) give (0,-1), so 0.
        /// </summary>
        public float GetEuler(ChipGnomes pre, ChipGnomes next)
        {
            if (pre == null && next == null)
                return 0;

            var curPos = this.Cell.Pos;
            var otherPos = new Position();
            if (pre == null)/* 头部 */
            {
                otherPos = next.Cell.Pos - curPos;
            }
            else/* 身体、尾部 */
            {
                otherPos = curPos - pre.Cell.Pos;
            }

            if (otherPos.X == 0)
                return otherPos.Y == -1 ? 0 : 180;
            if (otherPos.Y == 0)
                return otherPos.X == 1 ? 90 : -90;
            return 0;
        }

        public void Collect()
        {
            //首先判断该小矮人是否能够解锁(当小矮人的整组树叶被消除后，才能进行小矮人的释放)
            List<ChipGnomes> list = GetGroupGnomes();
            if (IsAllClear(list) == false)
                return;

            // One goal collection is counted for the whole group, with this gnome passed as the
            // collected chip.
            CellDestroyParam fromParam1 = new CellDestroyParam(eCellDestroyType.Collect, true);
            LevelController.Inst.Level.LevelGoal.Collect(this, fromParam1);
            //遍历小矮人是否有被飞机销毁的方块
            foreach (ChipGnomes gnomes in list)
            {
                // Color and recycle chips still on a group cell are destroyed with the same
                // collect parameters.
                ICellChip secondaryChip = gnomes.Cell.FirstDestroyableChip;
                if (secondaryChip != null)
                {
                    if (secondaryChip.ChipType == EChipType.CT_Color || secondaryChip.ChipType == EChipType.CT_Recycle)
                    {
                        secondaryChip.Destroy(fromParam1, null);
                    }
                }
            }
            // Collect is cleared on the shared parameter before the gnomes are destroyed, so they
            // are destroyed without collection.
            fromParam1.Collect = false;
            //对同一组的小矮人进行销毁
            foreach (ChipGnomes gnomes in list)
            {
                gnomes.Destroy(fromParam1);
            }
        }
        public List<ChipGnomes> GetGroupGnomes()
        {
            if (list == null)
            {
                list = new List<ChipGnomes>();
                list.Add(this);
                RecursiveGnomes(this, 1, list);
                RecursiveGnomes(this, -1, list);
            }
            return list;
        }

        /// <summary>
        /// A cell with no leaves, or with leaves already marked Destroyed, counts as clear.
        /// </summary>
        bool IsAllClear(List<ChipGnomes> list)
        {
            foreach (ChipGnomes gnomes in list)
            {
                var leaves = gnomes.Cell.GetChip(EChipType.CT_Leaves);
                if (leaves != null && leaves.Destroyed == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Follows neighbours whose gnome has the same group and an index exactly one step in the
        /// given direction. Example: from index 2, direction 1 reaches 3 and then 4, and direction
        /// -1 reaches 1 and then 0.
        /// </summary>
        void RecursiveGnomes(ChipGnomes gnomes, int direction, List<ChipGnomes> list)
        {
            var positions = gnomes.Cell.Pos.Neighbors;
            foreach (var pos in positions)
            {
                var cell = LevelController.Inst.Level.ChessBoard.GetCell(pos);
                if (cell == null)
                    continue;
                var chip = cell.GetChip(EChipType.CT_Gnomes) as ChipGnomes;
                if (chip == null || chip.GroupId != gnomes.GroupId)
                    continue;

                if (gnomes.Index + direction == chip.Index)
                {
                    if (list != null)
                        list.Add(chip);
                    RecursiveGnomes(chip, direction, list);
                }
            }
        }
    }
}
