/*
 * Destroys the walls chosen by a side mask around the cell, with bits 0 to 3 meaning up, right,
 * down and left, and skips walls already destroyed.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public partial class Cell
    {
        /// <summary>
        /// 墙壁销毁
        /// </summary>
        public void DestoryWalls(int wallMask, ICellDestroyParam param, BonusTriggerList triggerList = null)
        {
            // 上
            if ((wallMask & (1 << 0)) != 0 && PipesUp != null && !PipesUp.Destroyed)
            {
                PipesUp.Destroy(param, triggerList);
            }

            // 右
            if ((wallMask & (1 << 1)) != 0 && PipesRight != null && !PipesRight.Destroyed)
            {
                PipesRight.Destroy(param, triggerList);
            }

            // 下
            if ((wallMask & (1 << 2)) != 0)
            {
                // For the down and left edges, the neighbour's PipesUp or PipesRight is tried only
                // when this cell has no wall object on that side at all; an own wall that is
                // already destroyed still stops the fallback, unlike GetHasWall.
                if (PipesDown != null)
                {
                    if (!PipesDown.Destroyed)
                        PipesDown.Destroy(param, triggerList);
                }
                else
                {
                    var downCell = Container.GetCell(Pos.Down, true);
                    if (downCell != null && downCell.PipesUp != null && !downCell.PipesUp.Destroyed)
                        downCell.PipesUp.Destroy(param, triggerList);
                }
            }

            // 左
            if ((wallMask & (1 << 3)) != 0)
            {
                if (PipesLeft != null)
                {
                    if (!PipesLeft.Destroyed)
                        PipesLeft.Destroy(param, triggerList);
                }
                else
                {
                    var leftCell = Container.GetCell(Pos.Left, true);
                    if (leftCell != null && leftCell.PipesRight != null && !leftCell.PipesRight.Destroyed)
                        leftCell.PipesRight.Destroy(param, triggerList);
                }
            }
        }
    }
}
