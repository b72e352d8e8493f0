/*
 * Groups one set of vine chips with their soil chips and wires each soil's vines into a linked,
 * directed chain. Callers add chips, then call InitWallLink: for each soil it walks from the first
 * vine, setting prePipes, nextPipes and Direction. It attaches the chain to the soil when the soil
 * connects at the first vine's StartPoint, then starts the flow, and IsStable reports whether any
 * vine still flows.
 */
namespace SelbeRix.Match3
{
    using UnityEngine;
    using System.Collections.Generic;
    using SelbeRix.Match3.Data;
    public class VineSet
    {
        //一组藤蔓
        private List<ChipVine> pipesList = new List<ChipVine>();
        private List<ChipSoil> soilList = new List<ChipSoil>();

        public VineSet()
        {

        }

        public void Add(ChipVine chip)
        {
            pipesList.Add(chip);
        }

        public void Add(ChipSoil chip)
        {
            soilList.Add(chip);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, so a chip added twice is still held
        /// once.
        /// </summary>
        public void Remove(ChipVine chip)
        {
            pipesList.Remove(chip);
        }

        public void Remove(ChipSoil chip)
        {
            soilList.Remove(chip);
        }

        /// <summary>
        /// Returns a new array, so changing it does not alter the set.
        /// </summary>
        public ChipSoil[] GetAllSoils()
        {
            return soilList.ToArray();
        }

        public void InitWallLink()
        {
            foreach (var soil in soilList)
            {
                var pipes = soil.GetFirstWall();
                if (pipes != null)
                {
                    // The first vine points away from the soil: a vertical vine at (2,3) with
                    // connectPoint (2,2) gets -(0,-1) = (0,1).
                    pipes.Direction = -GetDirection(pipes, soil.connectPoint);
                    RecusiveInitPipesPrePipes(pipes, null);
                    if(soil.connectPoint == pipes.StartPoint)
                    {
                        RecusiveInitPipesFlowerbed(pipes, null, soil);
                    }

                    pipes.Stream();
                }
            }
        }

        private void RecusiveInitPipesPrePipes(ChipVine curPipes, ChipVine prePipes)
        {
            if (curPipes == null)
            {
                return;
            }

            var list = curPipes.GetLinkedPipes();
            // A vine whose only link is the previous one ends the chain and points away from it.
            if (prePipes != null && list.Count == 1)
            {
                curPipes.Direction = -GetDirection(curPipes, prePipes);
            }

            foreach (var item in list)
            {
                if (item == prePipes)
                {
                    continue;
                }
                // Links that are already set are kept but still walked; only the first link other
                // than the previous vine is followed before the break.
                if (curPipes.nextPipes != item)
                {
                    curPipes.nextPipes = item;
                    curPipes.nextPipes.prePipes = curPipes;
                    if(curPipes.Direction==Vector2.zero)
                    {
                        curPipes.Direction = GetDirection(curPipes, item);
                    }
                    item.Direction = -GetDirection(item, curPipes);
                }
                RecusiveInitPipesPrePipes(item, curPipes);
                break;
            }
        }

        private void RecusiveInitPipesFlowerbed(ChipVine curPipes, ChipVine prePipes, ChipSoil flowerbed)
        {
            if (curPipes == null)
            {
                return;
            }
            curPipes.soil = flowerbed;
            flowerbed.AddVines(curPipes);
            RecusiveInitPipesFlowerbed(curPipes.nextPipes, curPipes, flowerbed);
        }

        public Vector2 GetDirection(ChipVine curPipes, ChipVine nextPipes)
        {
            return GetDirection(curPipes, nextPipes.Point);
        }

        public Vector2 GetDirection(ChipVine curPipes, Vector2 nextPos)
        {
            Vector2 curPos = curPipes.Point;
            Vector2 next = nextPos;
            float x = 0;
            float y = 0;
            if (curPipes.IsHorizontal)
            {
                // Only one axis is set, and ties fall to -1, so a neighbour at the same x gives
                // (-1,0).
                x = next.x > curPos.x ? 1 : -1;
            }
            else
            {
                y = next.y > curPos.y ? 1 : -1;
            }
            return new Vector2(x, y);
        }

        /// <summary>
        /// An empty set counts as stable.
        /// </summary>
        public bool IsStable()
        {
            foreach (var item in pipesList)
            {
                if(item.Flowing)
                {
                    return false;
                }
            }
            return true;
        }


    }
}
