/*
 * Decides whether moving a chip onto a neighbouring cell would form a match, using a table of
 * shapes that the static constructor builds once. Each shape is stored in all four quarter-turn
 * rotations. Repeated shapes are dropped, so the first registration wins. The stored shapes are
 * then grouped by formation type. CheckHasSwapMatch measures, through the caller's matchFunc, up
 * to two matching cells in each straight direction and the four diagonal neighbours of the target.
 * It then compares those results with the three-in-line and square shapes. Y grows upward here,
 * since the up direction reads Y + 1.
 */
using System;
using SelbeRix.Config;
using System.Collections.Generic;

namespace SelbeRix.Match3
{
    public static class SwapMatchHelper
    {
        /// <summary>
        /// Every distinct rotated shape, in registration order; counts are arm lengths from the
        /// target cell, so (Left 1, Right 1) means one matching cell on each side of it.
        /// </summary>
        public static readonly List<SwapMatchConfig> SwapMatchConfigs = new List<SwapMatchConfig>();

        /// <summary>
        /// A formation gets a key only once at least one of its rotations has survived
        /// deduplication.
        /// </summary>
        public static readonly Dictionary<eBonusFormationType, List<SwapMatchConfig>> SwapMatchConfigDicts =
            new Dictionary<eBonusFormationType, List<SwapMatchConfig>>();

        /// <summary>
        /// Counts are compared with &gt;=, so these minimal shapes, straight threes and plain 2x2
        /// squares, are also met by any longer arm.
        /// </summary>
        public static readonly List<SwapMatchConfig> CheckSwapMatchConfigs = new List<SwapMatchConfig>();

        /// <summary>
        /// Filling happens in one pass before first use; the tables must be complete before the two
        /// formation keys are read at the end.
        /// </summary>
        static SwapMatchHelper()
        {
            // Order sets priority: hasMatchConfig discards a later shape identical to an earlier
            // one, whatever its formation or bonus, so larger formations are listed first.
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Rainbow, eBonusFormationType.Match5WithExtra2)
            {
                LeftMatchCount = 2, RightMatchCount = 2, TopMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Rainbow, eBonusFormationType.Match5)
            {
                LeftMatchCount = 2, RightMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5LWithExtra1)
            {
                LeftMatchCount = 2, TopMatchCount = 1, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5LWithExtra1)
            {
                LeftMatchCount = 2, RightMatchCount = 1, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5LWithExtra1)
            {
                LeftMatchCount = 1, RightMatchCount = 2, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5LWithExtra1)
            {
                TopMatchCount = 1, RightMatchCount = 2, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5LWithExtra1)
            {
                LeftMatchCount = 2, RightMatchCount = 1, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5LWithExtra1)
            {
                LeftMatchCount = 1, RightMatchCount = 2, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5L)
            {
                LeftMatchCount = 2, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5L)
            {
                RightMatchCount = 2, BottomMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Bomb, eBonusFormationType.Match5T)
            {
                LeftMatchCount = 1, RightMatchCount = 1, BottomMatchCount = 2
            });

            // From (Left 1, Right 2) the stored rotations are (Top 1, Bottom 2) as VRocket, (Left
            // 2, Right 1) as HRocket, (Top 2, Bottom 1) as VRocket, then the original as HRocket;
            // the next entry's rotations are all duplicates of these.
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_HRocket, eBonusFormationType.Match4)
            {
                LeftMatchCount = 1, RightMatchCount = 2
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_HRocket, eBonusFormationType.Match4)
            {
                LeftMatchCount = 2, RightMatchCount = 1
            });

            // The Has* corner flags also require the diagonal cell beside the target to match,
            // which closes the 2x2 square.
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Kite, eBonusFormationType.Match4SquareWithExtra1)
            {
                TopMatchCount = 1, RightMatchCount = 1, BottomMatchCount = 1, HasRightBottom = true
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Kite, eBonusFormationType.Match4SquareWithExtra1)
            {
                TopMatchCount = 1, LeftMatchCount = 1, BottomMatchCount = 1, HasLeftBottom = true
            });

            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Kite, eBonusFormationType.Match4SquareWithExtra1)
            {
                RightMatchCount = 1, BottomMatchCount = 2, HasRightBottom = true
            });
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Kite, eBonusFormationType.Match4SquareWithExtra1)
            {
                LeftMatchCount = 1, BottomMatchCount = 2, HasLeftBottom = true
            });
            
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_Kite, eBonusFormationType.Match4Square)
            {
                RightMatchCount = 1, BottomMatchCount = 1, HasRightBottom = true
            });

            // This yields two distinct rotations (target in the middle of a horizontal or vertical
            // three); the next entry adds four with the target at one end.
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_None, eBonusFormationType.Match3)
            {
                LeftMatchCount = 1, RightMatchCount = 1
            });
            //判断右边移动过来的3个
            AddMatchConfig(new SwapMatchConfig(EBonusType.Bonus_None, eBonusFormationType.Match3)
            {
                LeftMatchCount = 0, RightMatchCount = 2
            });
            // Groups the deduplicated shapes by formation, keeping registration order inside each
            // list.
            for (int i = 0; i < SwapMatchConfigs.Count; i++)
            {
                var config = SwapMatchConfigs[i];
                if (!SwapMatchConfigDicts.ContainsKey(config.BonusFormationType))
                {
                    SwapMatchConfigDicts.Add(config.BonusFormationType, new List<SwapMatchConfig>());
                }

                SwapMatchConfigDicts[config.BonusFormationType].Add(config);
            }
            
            // Indexing a missing key throws, so both formations must keep at least one registered
            // shape.
            CheckSwapMatchConfigs.AddRange(SwapMatchConfigDicts[eBonusFormationType.Match3]);
            CheckSwapMatchConfigs.AddRange(SwapMatchConfigDicts[eBonusFormationType.Match4Square]);
        }

        /// <summary>
        /// Compares geometry only (four arm lengths and four corner flags); BonusType and formation
        /// are ignored.
        /// </summary>
        private static bool hasMatchConfig(SwapMatchConfig config)
        {
            for (int i = 0; i < SwapMatchConfigs.Count; i++)
            {
                if (SwapMatchConfigs[i].LeftMatchCount == config.LeftMatchCount &&
                    SwapMatchConfigs[i].RightMatchCount == config.RightMatchCount &&
                    SwapMatchConfigs[i].TopMatchCount == config.TopMatchCount &&
                    SwapMatchConfigs[i].BottomMatchCount == config.BottomMatchCount &&
                    SwapMatchConfigs[i].HasLeftTop == config.HasLeftTop &&
                    SwapMatchConfigs[i].HasRightTop == config.HasRightTop &&
                    SwapMatchConfigs[i].HasLeftBottom == config.HasLeftBottom &&
                    SwapMatchConfigs[i].HasRightBottom == config.HasRightBottom)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Stores the four quarter-turn rotations of config; the first stored is already rotated
        /// once and the fourth equals the input, so the input's own orientation is still covered.
        /// </summary>
        private static void AddMatchConfig(SwapMatchConfig config)
        {
            //多旋转一下
            for (int i = 0; i < 4; i++)
            {
                // Quarter turn clockwise: bottom arm becomes left, left becomes top, top becomes
                // right, right becomes bottom, and the corner flags move the same way, e.g. (Left
                // 2, Bottom 2) becomes (Left 2, Top 2).
                config = new SwapMatchConfig(config.BonusType, config.BonusFormationType)
                {
                    LeftMatchCount = config.BottomMatchCount,
                    BottomMatchCount = config.RightMatchCount,
                    RightMatchCount = config.TopMatchCount,
                    TopMatchCount = config.LeftMatchCount,
                    HasLeftTop = config.HasLeftBottom,
                    HasRightTop = config.HasLeftTop,
                    HasRightBottom = config.HasRightTop,
                    HasLeftBottom = config.HasRightBottom
                };

                if (!hasMatchConfig(config))
                {
                    // Rocket orientation follows the rotated shape: a left arm means horizontal,
                    // otherwise vertical.
                    if (config.BonusType == EBonusType.Bonus_HRocket || config.BonusType == EBonusType.Bonus_VRocket)
                    {
                        config.BonusType = config.LeftMatchCount > 0 ? EBonusType.Bonus_HRocket : EBonusType.Bonus_VRocket;
                    }
                    SwapMatchConfigs.Add(config);
                }
            }
        }
        
        //检查当前位置的左方是否有可以匹配的棋子
        //从左边位置匹配过来，左边的数量
        public static int GetLeftMatchCount(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            // When the chip moves right, the cell left of toPosition is its own origin, which will
            // hold the other chip after the swap, so this side counts nothing; vertical swaps
            // (equal X) still count.
            if (fromPosition.X < toPosition.X)
            {
                return 0;
            }

            // Counts at most two contiguous matches walking outward and stops at the first miss: a
            // match at X-1 and a miss at X-2 gives 1, and a miss at X-1 gives 0 even if X-2
            // matches.
            int count = 0;
            //先检查2格
            for (int i = toPosition.X - 1; i >= toPosition.X - 2; i--)
            {
                if (matchFunc(fromCell, new Position(i, toPosition.Y)))
                {
                    count++;
                }
                else
                {
                    //不可匹配打断
                    break;
                }
            }

            return count;
        }

        //右边位置匹配过来，右边的数量
        public static int GetRightMatchCount(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            // Mirror of the left check: a chip arriving from the right leaves its origin on this
            // side.
            if (fromPosition.X > toPosition.X)
            {
                return 0;
            }

            int count = 0;
            //先检查2格
            for (int i = toPosition.X + 1; i <= toPosition.X + 2; i++)
            {
                if (matchFunc(fromCell, new Position(i, toPosition.Y)))
                {
                    count++;
                }
                else
                {
                    //不可匹配打断
                    break;
                }
            }

            return count;
        }

        //上边位置匹配过来，上边的数量
        public static int GetUpMatchCount(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            // Up walks Y + 1 and Y + 2; a chip arriving from above leaves its origin there, so
            // this returns 0.
            if (fromPosition.Y > toPosition.Y)
            {
                return 0;
            }

            int count = 0;
            //先检查2格
            for (int i = toPosition.Y + 1; i <= toPosition.Y + 2; i++)
            {
                if (matchFunc(fromCell, new Position(toPosition.X, i)))
                {
                    count++;
                }
                else
                {
                    //不可匹配打断
                    break;
                }
            }

            return count;
        }

        //下边位置匹配过来，下边的数量
        public static int GetDownMatchCount(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            // Down walks Y - 1 and Y - 2; an origin below means this side counts nothing.
            if (fromPosition.Y < toPosition.Y)
            {
                return 0;
            }

            int count = 0;
            //先检查2格
            for (int i = toPosition.Y - 1; i >= toPosition.Y - 2; i--)
            {
                if (matchFunc(fromCell, new Position(toPosition.X, i)))
                {
                    count++;
                }
                else
                {
                    //不可匹配打断
                    break;
                }
            }

            return count;
        }

        //左上角是否有匹配
        public static bool HasLeftUpMatch(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            // A diagonal neighbour can never be the origin, which is orthogonally adjacent, so
            // corner checks need no direction guard.
            return matchFunc(fromCell, new Position(toPosition.X - 1, toPosition.Y + 1));
        }

        //右上角是否有匹配
        public static bool HasRightUpMatch(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            return matchFunc(fromCell, new Position(toPosition.X + 1, toPosition.Y + 1));
        }

        //左下角是否有匹配
        public static bool HasLeftDownMatch(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            return matchFunc(fromCell, new Position(toPosition.X - 1, toPosition.Y - 1));
        }

        public static bool HasRightDownMatch(Cell fromCell, Position fromPosition, Position toPosition,
            Func<Cell, Position, bool> matchFunc)
        {
            return matchFunc(fromCell, new Position(toPosition.X + 1, toPosition.Y - 1));
        }

        //目标格是否可以匹配
        public static bool CheckHasSwapMatch(Cell fromCell, Position fromPos, Cell toCell, Position toPos,
            Func<Cell, Position, bool> matchFunc)
        {   
            // Both cells must exist, the moving chip must be matchable and swappable, and neither
            // cell may block swapping.
            if (fromCell == null || toCell == null)
            {
                return false;
            }
            
            if (!fromCell.HasMatchChip || !fromCell.HasSwapChips || fromCell.HasFlag(eCellFlag.BlockSwap))
            {
                return false;
            }

            // A target whose default-layer chips cannot be swapped rejects the move.
            if ((toCell.HasDefaultLayerChips && !toCell.HasSwapChips) || toCell.HasFlag(eCellFlag.BlockSwap))
            {
                return false;
            }

            // All eight measurements are taken relative to toPos, as if the chip already sat
            // there.
            int leftCount = GetLeftMatchCount(fromCell, fromPos, toPos, matchFunc);
            int rightCount = GetRightMatchCount(fromCell, fromPos, toPos, matchFunc);
            int upCount = GetUpMatchCount(fromCell, fromPos, toPos, matchFunc);
            int downCount = GetDownMatchCount(fromCell, fromPos, toPos, matchFunc);
            var hasLeftUp = HasLeftUpMatch(fromCell, fromPos, toPos, matchFunc);
            var hasRightUp = HasRightUpMatch(fromCell, fromPos, toPos, matchFunc);
            var hasLeftDown = HasLeftDownMatch(fromCell, fromPos, toPos, matchFunc);
            var hasRightDown = HasRightDownMatch(fromCell, fromPos, toPos, matchFunc);

            // Example: the chip moves from (3,5) to (4,5), so leftCount is 0; if (5,5) and (6,5)
            // match, rightCount is 2, which meets (Right 2) and returns true. For a square,
            // rightCount 1, downCount 1 and a matching (5,4) meet (Right 1, Bottom 1,
            // HasRightBottom).
            for (int i = 0; i < CheckSwapMatchConfigs.Count; i++)
            {
                var config = CheckSwapMatchConfigs[i];
                if (leftCount >= config.LeftMatchCount
                    && rightCount >= config.RightMatchCount
                    && upCount >= config.TopMatchCount
                    && downCount >= config.BottomMatchCount)
                {
                    // A shape whose required corner doesn't match is skipped rather than failing
                    // the check, so later configs are still tried.
                    if (config.HasLeftTop && !hasLeftUp)
                    {
                        continue;
                    }

                    if (config.HasRightTop && !hasRightUp)
                    {
                        continue;
                    }

                    if (config.HasLeftBottom && !hasLeftDown)
                    {
                        continue;
                    }

                    if (config.HasRightBottom && !hasRightDown)
                    {
                        continue;
                    }

                    return true;
                }
            }

            // No three-in-line or square shape fits the counts around the target.
            return false;
        }
    }
}
