/*
 * Base for chips that form a chain by group id and index. SetupChipPath runs on the index-0 chip:
 * it follows board neighbours of the same chip type, links Prev and Next along the chain, and
 * closes the chain into a ring. LinkTwoPath splices another chain's ring after this one and hands
 * its members over to this head.
 */
using Config;
using SelbeRix.Config;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 可移动路径的方块的基类 如:小矮人、小船等等[包含绘制路径]
    /// </summary>
    public class ChipPathBase : ChipBase
    {
        public ChipPathBase(PBChip data, int grade, PBGroupInfo groupInfo) : base(data, grade)
        {
            GroupId = groupInfo.group;
            Index = groupInfo.index;
        }
        public int GroupId { get; private set; }
        public int Index { get; private set; }
        /// <summary>
        /// Set only on the head chip, where it holds the chain in index order.
        /// </summary>
        public List<ChipPathBase> Path { get; private set; }
        public ChipPathBase Prev { get; private set; }
        public ChipPathBase Next { get; private set; }
        public ChipPathBase Head { get; private set; }

        /// <summary>
        /// Requires this chain's Path to be built already. Example: this path A0, A1 and the other
        /// path B0, B1 become the ring A0, A1, B0, B1, back to A0. Each B chip gets this as Head,
        /// and the other chip is left with an empty Path.
        /// </summary>
        public void LinkTwoPath(ChipPathBase chip)
        {
            if (chip.Path == null)
                chip.SetupChipPath();
            for (int i = 0; i < chip.Path.Count; i++)
            {
                chip.Path[i].Head = this;
            }
            //断开关联
            chip.Path[0].Prev = Path[Path.Count - 1];
            Path[Path.Count - 1].Next = chip.Path[0];
            //建立新的关联
            Path[0].Prev = chip.Path[chip.Path.Count - 1];
            chip.Path[chip.Path.Count - 1].Next = Path[0];
            //建立云路径
            Path.AddRange(chip.Path);
            //残留路径
            chip.Path.Clear();
        }

        /// <summary>
        /// Returns false for a non-head chip or a path already built. Otherwise it walks from this
        /// chip to the neighbour with the same group and the next index until none is found, then
        /// joins the last chip back to the first.
        /// </summary>
        public virtual bool SetupChipPath()
        {
            if (Index != 0 || Path != null)
                return false;
            var chessBoard = LevelController.Inst.Level.ChessBoard;
            Path = new List<ChipPathBase>() { this };
            var swapChip = this;
            while (swapChip != null)
            {
                swapChip.Head = this;
                var nextPositions = swapChip.Cell.Pos.Neighbors;
                for (int i = 0; i < nextPositions.Length; i++)
                {
                    Cell nextCell = chessBoard.GetCell(nextPositions[i]);
                    if (nextCell == null)
                        continue;
                    var chip = nextCell.GetChip(ChipType) as ChipPathBase;
                    if (chip == null)
                        continue;
                    //确定相邻ChipPath
                    if (chip.GroupId == swapChip.GroupId && chip.Index - 1 == swapChip.Index)
                    {
                        Path.Add(chip);
                        //建立互相关联
                        swapChip.Next = chip;
                        chip.Prev = swapChip;
                        break;
                    }
                }
                // Next stays null on the last chip found, which ends the walk.
                swapChip = swapChip.Next != null ? swapChip.Next : null;
            }
            Path[0].Prev = Path[Path.Count - 1];
            Path[Path.Count - 1].Next = Path[0];
            return true;
        }
    }
}
