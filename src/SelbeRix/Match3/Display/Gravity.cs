/*
 * After the camera preview or the swap tip finishes, waits one second and then sends a wave down
 * each line of cells that starts at one of the level's birth points. In each cell, every swappable
 * chip bobs along the cell's gravity direction and each wall on the cell is told to react. The
 * same step then runs on the next straight cell 0.1 seconds later. Destroy cancels the one-second
 * wait by its stored LeanTween id; unitId stays 0 until that wait is scheduled.
 */
using SelbeRix.Common;
using UnityEngine;
using DG.Tweening;

namespace SelbeRix.Match3.Display
{
    public class Gravity
    {
        int unitId;
        public void Init()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnCameraPreviewComplete += OnCameraPreviewComplete;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnSwapTipComplete += OnSwapTipComplete;
        }

        private void OnCameraPreviewComplete()
        {
            OnSwapTipComplete();
        }

        void OnSwapTipComplete()
        {
            unitId = LeanTween.delayedCall(1, () =>
            {
                // Level is checked when the delay fires, since it may have been cleared during
                // that second.
                if (SingletonDestroyOnLoad<LevelController>.Inst.Level != null)
                {
                    Play();
                }
            }).uniqueId;
        }

        void Play()
        {
            foreach (var bp in SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.BirthPoints)
            {
                var birthCell = bp.Cell;
                if (birthCell != null)
                {
                    RecursiveNextCell(birthCell);
                }
            }
        }

        private void RecursiveNextCell(ICell cell)
        {
            if (cell == null)
            {
                return;
            }
            var node = cell.FirstCouldSwapChipNode;
            while (node != null)
            {
                var chip = node.Value;
                DisplayChip displayChip = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
                if (displayChip != null)
                {
                    var vector = GravityHelper.GetVector(cell.Gravity);
                    // The local path goes from the local origin to 0.2 times the gravity vector
                    // and back; a unit downward vector gives a 0.2-unit dip.
                    Vector3[] path = new Vector3[3] { Vector3.zero, vector * 0.2f, Vector3.zero };
                    displayChip.FirstTransform.DOLocalPath(path, 0.5f).SetEase(DG.Tweening.Ease.InOutQuad);
                }
                node = node.Next;
            }
            Cell acturalCell = cell as Cell;
            for(int i = 0; i < 4; i++)
            {
                var wall = acturalCell.GetWall(i);
                if (wall != null)
                {
                    DisplayChip displayChip = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(wall);
                    if (displayChip != null)
                    {
                        displayChip.Gravity();
                    }
                }
            }
            // The cell rides along as the completion parameter. The chain stops when
            // NextStraightCell is null, so in a five-cell line the last cell starts 0.4 seconds
            // after the first.
            LeanTween.delayedCall(0.1f, (x) =>
            {
                RecursiveNextCell(((ICell)x).NextStraightCell);
            }).setOnCompleteParam(cell);
        }

        public void Destroy()
        {
            if (unitId > 0)
            {
                LeanTween.cancel(unitId);
            }
        }
    }
}
