/*
 * Falling state. Each frame start accelerates the cell's chips up to the maximum speed and
 * advances them along a segment of Param.Length. Reaching the end carries the surplus distance
 * over and moves the cell to InFillEnd.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class CellStateInFillingParam : ICellStateParam
    {
        public int Length;
    }

    /// <summary>
    /// 格子下落状态
    /// </summary>
    public class CellStateInFilling : CellStateAction<CellStateInFillingParam>
    {
        public CellStateInFilling(ICell ownerCell) : base(ownerCell)
        {
            State = eCellState.InFilling;
            Enter += EnterInFilling;
            BeginFrame += BeginFrameInFilling;
        }

        /// <summary>
        /// Starts at the surplus left by the previous segment, so a chain of segments keeps a
        /// continuous distance. Length must be non-zero for the percent to mean anything.
        /// </summary>
        private void EnterInFilling()
        {
            //跟上一个格子连接起来

            OwnerCell.FallingProcess.FallingDist = OwnerCell.FallingProcess.FallingOverDist;
            OwnerCell.FallingProcess.CompletedPercent = (float) OwnerCell.FallingProcess.FallingDist / Param.Length;
        }

        private void BeginFrameInFilling()
        {
            int speed = OwnerCell.FallingProcess.Speed;

            int addSpeed = 0;

            addSpeed = Match3Config.ChipFallingAccelerationPerFrame;
            speed += addSpeed;
            if (speed > Match3Config.ChipFallingMaxSpeed)
                speed = Match3Config.ChipFallingMaxSpeed;
            OwnerCell.FallingProcess.Speed = speed;

            int incDist = speed;

            // Example: Length 100, distance 90 and speed 15 give a surplus of 5 and end the
            // segment. The distance itself stays at 90, so the percent computed afterwards is 0.9.
            if (OwnerCell.FallingProcess.FallingDist + incDist >= Param.Length)
            {
                OwnerCell.FallingProcess.FallingOverDist = OwnerCell.FallingProcess.FallingDist + incDist - Param.Length;
                OwnerCell.FallingProcess.IsCompleted = true;
                OwnerCell.EnterState(eCellState.InFillEnd);
            }
            else
            {
                OwnerCell.FallingProcess.FallingDist += incDist;
            }

            OwnerCell.FallingProcess.CompletedPercent = OwnerCell.FallingProcess.FallingDist/(float) Param.Length;
        }
    }
}
