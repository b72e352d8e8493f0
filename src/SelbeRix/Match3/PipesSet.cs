/*
 * Keeps the level's pipe and flowerbed chips and builds the water network between them through
 * InitPipesLink. Pipes with no linked pipe, or one linked pipe and no adjacent flowerbed, become
 * water sources. The network is then walked upstream from each flowerbed's first pipes, filling
 * prePipes and setting directions so water runs from the sources toward the flowerbed. Pipes
 * ending on the flowerbed also get it recorded along every upstream path. IsStable reports whether
 * any pipe is still flowing.
 */
using System.Collections.Generic;
using SelbeRix.Common;
using UnityEngine;
using static SelbeRix.Config.EChipType;
using Position = SelbeRix.Match3.Position;

namespace SelbeRix.Match3
{
    public class PipesSet
    {
        private List<ChipPipes> pipesList = new List<ChipPipes>();

        private List<ChipFlowerbed> flowerbedList = new List<ChipFlowerbed>();

        public PipesSet()
        {
        }

        public void Add(ChipPipes chip)
        {
            pipesList.Add(chip);
        }

        public void Add(ChipFlowerbed chip)
        {
            flowerbedList.Add(chip);
        }

        public void Remove(ChipPipes chip)
        {
            pipesList.Remove(chip);
        }

        public void Remove(ChipFlowerbed chip)
        {
            flowerbedList.Remove(chip);
        }

        /// <summary>
        /// SetAsWaterSource runs before the walks because those walks stop at pipes reporting
        /// IsWaterSource. The flowerbed pass follows each upstream walk because it reads the
        /// prePipes lists that walk builds.
        /// </summary>
        public void InitPipesLink()
        {
            var waterSourceList = FindWaterSource();
            foreach (var pipes in waterSourceList)
            {
                DebugWrapper.GetInstance().Log("xxxx WaterSource Pos:" + pipes.Cell.Pos);
                pipes.SetAsWaterSource();
            }

            foreach (var flowerbed in flowerbedList)
            {
                var pipesList = flowerbed.GetFirstPipes();
                foreach (var pipes in pipesList)
                {
                    RecusiveInitPipesPrePipes2(pipes, null);
                    // Only pipes ending on one of the flowerbed's connect points carry the
                    // flowerbed; the others still get their upstream links.
                    if (flowerbed.connectPoint.Contains(pipes.EndPoint))
                    {
                        RecusiveInitPipesFlowerbed(pipes, null, flowerbed);
                    }
                }
            }
        }

        private List<ChipPipes> FindWaterSource()
        {
            var waterSourceList = new List<ChipPipes>();
            foreach (var pipes in pipesList)
            {
                if (IsWaterSource(pipes))
                {
                    waterSourceList.Add(pipes);
                }
            }

            return waterSourceList;
        }

        private void RecusiveInitPipesPrePipes(ChipPipes curPipes, ChipPipes prePipes, List<ChipPipes> prePipesList)
        {
            if (curPipes == null) return;

            var linkedPipes = curPipes.GetLinkedPipes();
            foreach (var pipes in linkedPipes)
            {
                if (pipes == prePipes) continue;
                if (prePipesList != null && prePipesList.Contains(pipes)) continue;
                if (!pipes.prePipes.Contains(curPipes))
                {
                    pipes.prePipes.Add(curPipes);
                    pipes.Direction = -GetDirection(pipes, curPipes);
                }

                RecusiveInitPipesPrePipes(pipes, curPipes, linkedPipes);
            }
        }

        /// <summary>
        /// Walks from a pipe toward the sources. Each linked pipe other than the caller that is not
        /// already upstream becomes an upstream pipe of curPipes and is pointed toward it.
        /// curPipes, if it has no direction yet, points away from its first upstream pipe. Skipping
        /// pipes already in prePipes keeps the walk from looping back. At a water source the walk
        /// ends, after aiming the source at an adjacent flowerbed's cell if there is one.
        /// </summary>
        private void RecusiveInitPipesPrePipes2(ChipPipes curPipes, ChipPipes prePipes)
        {
            if (curPipes == null) return;

            if (curPipes.IsWaterSource)
            {
                var sprinkler = GetFlowerBed(curPipes);
                if (sprinkler != null)
                {
                    var pos = sprinkler.Cell.Pos;
                    var sPos = new Vector2(pos.X, pos.Y);
                    curPipes.Direction = GetDirection(curPipes, sPos);
                }

                return;
            }

            var linkedPipes = curPipes.GetLinkedPipes();
            foreach (var pipes in linkedPipes)
            {
                if (pipes == prePipes) continue;
                if (curPipes.prePipes.Contains(pipes)) continue;
                if (!curPipes.prePipes.Contains(pipes))
                {
                    curPipes.prePipes.Add(pipes);
                    if (curPipes.Direction == Vector2.zero)
                    {
                        curPipes.Direction = -GetDirection(curPipes, pipes);
                    }

                    pipes.Direction = GetDirection(pipes, curPipes);
                }

                RecusiveInitPipesPrePipes2(pipes, curPipes);
            }
        }

        /// <summary>
        /// Adds the flowerbed to this pipe's flowerbeds and PersistentFlowerbeds, then repeats for
        /// each upstream pipe until a source. A pipe already holding the flowerbed ends that
        /// branch, so shared upstream pipes are visited once per flowerbed.
        /// </summary>
        private void RecusiveInitPipesFlowerbed(ChipPipes curPipes, ChipPipes prePipes, ChipFlowerbed flowerbed)
        {
            if (curPipes == null) return;

            if (curPipes.flowerbeds.Contains(flowerbed)) return;
            if (!curPipes.flowerbeds.Contains(flowerbed))
            {
                curPipes.flowerbeds.Add(flowerbed);
                curPipes.PersistentFlowerbeds.Add(flowerbed);
            }

            if (curPipes.IsWaterSource) return;

            foreach (var pipes in curPipes.prePipes)
            {
                if (pipes == prePipes) continue;
                RecusiveInitPipesFlowerbed(pipes, curPipes, flowerbed);
            }
        }

        public Vector2 GetDirection(ChipPipes curPipes, ChipPipes nextPipes)
        {
            return GetDirection(curPipes, nextPipes.Point);
        }

        /// <summary>
        /// Returns a unit step along the pipe's axis only: a horizontal pipe compares x, a vertical
        /// one compares y, and a tie counts as negative. A horizontal pipe at (2,3.5) with a target
        /// at (3,3.5) gives (1,0); with equal x it gives (-1,0).
        /// </summary>
        public Vector2 GetDirection(ChipPipes curPipes, Vector2 nextPos)
        {
            var curPos = curPipes.Point;
            var nPos = nextPos;
            float x = 0;
            float y = 0;
            if (curPipes.IsHorizontal)
            {
                x = nPos.x > curPos.x ? 1 : -1;
            }
            else
            {
                y = nPos.y > curPos.y ? 1 : -1;
            }

            return new Vector2(x, y);
        }

        private bool IsWaterSource(ChipPipes chip)
        {
            var pipesList = chip.GetLinkedPipes();
            if (pipesList.Count == 0)
            {
                return true;
            }

            if (pipesList.Count == 1 && GetFlowerBed(chip) == null)
            {
                return true;
            }

            return false;
        }

        public bool IsStable()
        {
            foreach (var pipes in pipesList)
            {
                if (pipes.Flowing)
                {
                    return false;
                }
            }

            return true;
        }

        public ChipPipes[] GetPipes() => pipesList.ToArray();

        /// <summary>
        /// Looks at two pairs of cells that straddle the pipe's line just beyond each end; for a
        /// top edge these are Left/Left.Up and then Right/Right.Up. Returns the 1x2 or 2x1 case
        /// chip that both cells of a pair share, cast to ChipFlowerbed.
        /// </summary>
        public ChipFlowerbed GetFlowerBed(ChipPipes pipes)
        {
            var pos = pipes.Cell.Pos;
            Position[,] pCells = new Position[2, 2];
            switch (pipes.Side)
            {
                case 0:
                    pCells[0, 0] = pos.Left;
                    pCells[0, 1] = pos.Left.Up;
                    pCells[1, 0] = pos.Right;
                    pCells[1, 1] = pos.Right.Up;
                    break;
                case 1:
                    pCells[0, 0] = pos.Up;
                    pCells[0, 1] = pos.Up.Right;
                    pCells[1, 0] = pos.Down;
                    pCells[1, 1] = pos.Down.Right;
                    break;
                case 2:
                    pCells[0, 0] = pos.Left;
                    pCells[0, 1] = pos.Left.Down;
                    pCells[1, 0] = pos.Right;
                    pCells[1, 1] = pos.Right.Down;
                    break;
                case 3:
                    pCells[0, 0] = pos.Up;
                    pCells[0, 1] = pos.Up.Left;
                    pCells[1, 0] = pos.Down;
                    pCells[1, 1] = pos.Down.Left;
                    break;
            }

            for (var i = 0; i < pCells.GetLength(0); i++)
            {
                var cell1 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCells[i, 0]);
                var cell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCells[i, 1]);
                if (cell1 != null && cell2 != null)
                {
                    ICellChip chip1 = cell1.GetChip(CT_Case1x2);
                    // Comparing with cell2's chip of the same type confirms that one two-cell chip
                    // spans both cells.
                    if (chip1 != null && chip1 == cell2.GetChip(chip1.ChipType))
                    {
                        return chip1 as ChipFlowerbed;
                    }

                    chip1 = cell1.GetChip(CT_Case2x1);
                    if (chip1 != null && chip1 == cell2.GetChip(chip1.ChipType))
                    {
                        return chip1 as ChipFlowerbed;
                    }
                }
            }

            return null;
        }
    }
}
