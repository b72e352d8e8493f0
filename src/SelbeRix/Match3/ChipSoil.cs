/*
 * Represents a soil chip that ends a vine chain at one upper corner of its cell. The constructor
 * picks that corner from the grade and registers the chip in the board's shared VineSet, creating
 * the set if needed. OnAddToCell fixes the connect point and OnDestroyed unregisters the chip.
 * When water reaches a chain's last vine, ChipVine calls Watering. Watering unregisters and
 * collects the vines given through AddVines, then destroys this chip after a delay.
 */
using System.Collections.Generic;
using Coffee.UIEffects;
using UnityEngine;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class ChipSoil : ChipBase
    {
        /// <summary>
        /// Grade 0 gives left and grade 1 gives right; other grades keep the zero vector, which
        /// OnAddToCell handles like right.
        /// </summary>
        public Vector2 Direction { get; private set; }
        public int GroupId = 0;
        public Vector2 connectPoint { get; private set; }
        public List<ChipVine> vines { get; private set; }

        public ChipSoil(PBChip data, int grade) : base(data, grade)
        {
            if (grade == 0)
            {
                Direction = Vector2.left;
            }
            else if (grade == 1)
            {
                Direction = Vector2.right;
            }

            // Whichever soil or vine is built first creates the shared VineSet, so every later
            // chip adds itself to that same instance.
            if (SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet == null)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet = new VineSet();
            }

            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet.Add(this);
            _useGlobalDamageProtect = false;
        }

        public override void OnAddToCell(ICell cell)
        {
            if (Direction == Vector2.left)
            {
                connectPoint = cell.Pos.UpLeftCorner;
            }
            else
            {
                connectPoint = cell.Pos.UpRightCorner;
            }
        }

        public override void OnDestroyed(ICellDestroyParam param)
        {
            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet.Remove(this);
        }

        /// <summary>
        /// Checks the three edges that meet at the connect corner, each looked up from both cells
        /// that share it, and returns the first ChipVine or null. With sides numbered as in
        /// ChipWall.Offset (0 top, 1 right, 2 bottom, 3 left), the left case reads this cell's left
        /// edge, the left cell's top and right edges, the upper-left cell's bottom and right edges,
        /// and the upper cell's left edge.
        /// </summary>
        public ChipVine GetFirstWall()
        {
            var pos = Cell.Pos;
            Position[] posList = null;
            var sides = new int[] { };
            if (Direction == Vector2.left)
            {
                posList = new Position[] { pos, pos.Left, pos.Left, pos.Left.Up, pos.Left.Up, pos.Up };
                sides = new int[] { 3, 0, 1, 2, 1, 3 };
            }
            else if (Direction == Vector2.right)
            {
                posList = new Position[] { pos, pos.Right, pos.Right, pos.Right.Up, pos.Right.Up, pos.Up };
                sides = new int[] { 1, 0, 3, 2, 3, 1 };
            }

            for (int i = 0; i < posList.Length; i++)
            {
                var chip = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetPipes(posList[i], sides[i]);
                if (chip != null && chip is ChipVine)
                {
                    return chip as ChipVine;
                }
            }

            return null;
        }

        public void Watering(int distance = 1)
        {
            DebugWrapper.GetInstance().Log("Watering");
            if (Destroyed || Cell == null) return;
            // Vines leave the VineSet before the level goal collects them, and the soil's own
            // destruction waits vineFruitFrame frames.
            foreach (var vine in vines)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet.Remove(vine);
            }

            foreach (var vine in vines)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.Collect(vine);
            }
            
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => {
                Destroy(new CellDestroyParam(eCellDestroyType.Collect));
            }, Match3Config.element.vineFruitFrame);
        }

        public void AddVines(ChipVine vine)
        {
            if (vines == null)
            {
                vines = new List<ChipVine>();
            }

            vines.Add(vine);
        }
    }
}
