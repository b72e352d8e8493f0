/*
 * Keeps the level's foam chips and makes one foam spread after a turn in which no foam was
 * removed. The constructor subscribes to the level's swap-success and wait-state events, and
 * Remove records that a foam was hit. Each event handler grows the foam when a successful swap
 * happened with no removal, then resets the flags. Grow picks a random foam to start from and
 * turns one neighbouring colour chip into a new foam.
 */
using System.Collections.Generic;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class FoamSet
    {
        private List<ChipFoam> list = new List<ChipFoam>();
        private bool damaged;
        private bool swapSuccess;

        public FoamSet()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnWaitStateEnter += OnWaitStateEnter;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnSwapSuccess += OnSwapSuccess;
        }

        /// <summary>
        /// A second successful swap that arrives before the wait state, with no foam removed in
        /// between, grows the foam for the earlier swap before this one is recorded.
        /// </summary>
        private void OnSwapSuccess()
        {
            if (swapSuccess && !damaged)
            {
                Grow();
            }

            swapSuccess = true;
            damaged = false;
        }

        private void OnWaitStateEnter()
        {
            if (swapSuccess && !damaged)
            {
                Grow();
            }

            damaged = false;
            swapSuccess = false;
        }

        public void Add(ChipFoam chip)
        {
            list.Add(chip);
        }

        public void Remove(ChipFoam chip)
        {
            // Set even when the chip was not in the list, so any call here cancels the next
            // growth.
            damaged = true;
            list.Remove(chip);
        }

        /// <summary>
        /// 将一个随机的大泡沫周围的小方块转为大泡沫
        /// </summary>
        private void Grow()
        {
            var count = list.Count;

            if (count == 0)
            {
                return;
            }

            // Foams are tried in a rotated order from a random start; three foams with start 2
            // give the order 2, 0, 1. The first foam that can grow ends the loop, so each call
            // adds at most one foam.
            uint startIndex = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint) count);
            for (var i = 0; i < count; i++)
            {
                var chip = list[(int) ((i + startIndex) % count)];
                var growCell = GetCellToGrow(chip.Cell.Pos);
                if (growCell != null)
                {
                    var foamData = MonoBehaviourSingleton<LevelManager>.instance.GetChipByType(EChipType.CT_Foam);
                    growCell.FirstDestroyableChip.Destroy(new CellDestroyParam(eCellDestroyType.Other, false));
                    var foamChip = growCell.SpawnChip(foamData, 0, eSpawnType.Default);
                    break;
                }
            }
        }

        /// <summary>
        /// 获取相连的可以变为泡沫的小方块
        /// </summary>
        private Cell GetCellToGrow(Position pos)
        {
            var neighbors = pos.Neighbors;
            var randomIndex = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(4);
            for (var j = 0; j < 4; j++)
            {
                var otherPos = neighbors[(j + randomIndex) % 4];
                var otherCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(otherPos);
                if (otherCell == null)
                {
                    continue;
                }
                //有墙不能扩散
                if (SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.IsThereWallBetween(pos, otherCell.Pos))
                {
                    continue;
                }

                var otherChipBase = otherCell.FirstDestroyableChip;
                if (otherChipBase != null && otherChipBase.ChipType == EChipType.CT_Color)
                {
                    return otherCell;
                }
            }

            return null;
        }
    }
}
