/*
 * Destroys chips in a cell one layer at a time, taking them from the destroyable list ordered by
 * destroy_priority, and handles what follows each destroy. Destroy takes the head of
 * _destroyableChips and passes it to InnerDestroy, which honours the DestroyProtect flag and then
 * calls the chip's own Destroy. OnCellChipDestroyed is the notification for a destroyed chip. It
 * removes the chip from the cell and spreads damage to neighbours, depending on chip type and
 * destroy type. It then exposes the chips beneath once nothing before them still blocks damage,
 * and may cascade into the next chip through InnerDestroy. The same param object travels along the
 * cascade, and its DestroyType can be rewritten on the way.
 */
using SelbeRix.Config;
using System.Collections.Generic;
using SelbeRix.Match3.Editor;

namespace SelbeRix.Match3
{
    public partial class Cell
    {
        // 砖块被销毁之后，做一次检测
        private ICellChip GetNextDestroyChip(ICellChip chip)
        {
            // Walks from the head of the destroy-ordered list and returns the chip right after the
            // given one, or null when that chip is last or not in the list.
            var node = _destroyableChips.FirstNode;
            LinkedListNode<ICellChip> nextNode = null;
            while (node != null)
            {
                if (node.Value == chip)
                {
                    nextNode = node.Next;
                    break;
                }
                node = node.Next;
            }

            if (nextNode != null)
            {
                return nextNode.Value;
            }

            return null;
        }

        private ICellChip GetPreviousDestroyChip(ICellChip chip)
        {
            // Mirror of GetNextDestroyChip: walks from the tail and returns the chip right before
            // the given one, or null when it is first or absent.
            var node = _destroyableChips.LastNode;
            LinkedListNode<ICellChip> previousNode = null;
            while (node != null)
            {
                if (node.Value == chip)
                {
                    previousNode = node.Previous;
                    break;
                }
                node = node.Previous;
            }

            if (previousNode != null)
            {
                return previousNode.Value;
            }

            return null;
        }

        /// <summary>
        /// 摧毁当前格子内，顶部未被摧毁的砖块
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public int Destroy(ICellDestroyParam param, BonusTriggerList triggerList = null)
        {
            // A cell with no destroyable chips scores 0 and changes nothing.
            if (!HasDestroyableChips) { return 0; }

            // The head holds the smallest destroy_priority, because _destroyableChips is built
            // with the DestroyPriority comparer, so low-priority values are destroyed first.
            var firstChip = _destroyableChips.First;
            return InnerDestroy(firstChip, param, triggerList);
        }

        private int InnerDestroy(ICellChip chip,
            ICellDestroyParam param,
            BonusTriggerList triggerList = null,
            bool ignoreDestroyProtect = false)
        {
            // No chip, no score; the cascade below only calls this with a non-null chip.
            if (chip == null)
            {
                return 0;
            }

            // 需要忽略特效保护的情况，例如已经预备爆炸后，触发特效保护后，再次爆炸，不会销毁
            if (!ignoreDestroyProtect && HasFlag(eCellFlag.DestroyProtect))
            {
                // A protected cell stops every destroy that does not pass ignoreDestroyProtect;
                // the cascade in OnCellChipDestroyed passes true, so only the first hit on the
                // cell is stopped here.
                return 0;
            }

            // 摧毁砖块
            int score = chip.Destroy(param, triggerList, this);
            return score;
        }

        /// <summary>
        /// 砖块被摧毁时，通知当前格子的进度状态
        /// </summary>
        public int OnCellChipDestroyed(
            ICellDestroyParam param,
            ICellChip chip,
            BonusTriggerList triggerList,
            ICell originCell)
        {
            // A null chip is ignored and scores 0.
            if (chip == null)
                return 0;

            // Sums neighbour damage and the score of any cascaded destroy.
            int score = 0;

            // 记录砖块销毁时，下一个该销毁的砖块，这个是为了防止外部扩散摧毁时，导致重入情况
            // 也是为了连锁摧毁做准备
            ICellChip needDestroyNextChip = GetNextDestroyChip(chip);

            // 从格子移除砖块
            RemoveChip(chip);

            // 如果是被外部摧毁的，目标格子会为null
            chip.Cell = this;

            // 单色砖块，给临近配对格子也加伤害
            if (chip.ChipType == EChipType.CT_Color)
            {
                // RemoveChip has just set chip.Cell to null, and the assignment above restores it
                // so these neighbour calls still see this cell. Colour chips pass damage on only
                // when MatchDamage is set: match-like destroy types hit matching neighbours,
                // rocket, kite and bomb types spread to neighbours, and any other destroy type
                // adds nothing.
                if (param.MatchDamage)
                {
                    switch (param.DestroyType)
                    {
                        case eCellDestroyType.None:
                        case eCellDestroyType.Matching:
                        case eCellDestroyType.MatchingCascade:
                        case eCellDestroyType.SpawnBonus:
                        case eCellDestroyType.DevoteToSpawnBonus:
                        case eCellDestroyType.DestroyByRainbow:
                            {
                                score += chip.DestroyNeighbourCellsMatch(triggerList, originCell);
                                break;
                            }
                        case eCellDestroyType.DestroyByHRocket:
                        case eCellDestroyType.DestroyByVRocket:
                        case eCellDestroyType.DestroyByKite:
                        case eCellDestroyType.DestroyByBomb:
                            {
                                score += chip.DestroyNeighbourCellsSpread(triggerList, originCell);
                                break;
                            }
                    }
                }
            }
            // 彩虹，给链接所有的同色格子造成伤害
            else if (chip.ChipType == EChipType.CT_Bonus)
            {
                // A rainbow bonus damages matching neighbours only when it is destroyed as a
                // triggered bonus; other bonus types or destroy types add no neighbour damage
                // here.
                if (chip.Data.bonus_type == EBonusType.Bonus_Rainbow)
                {
                    if (param.DestroyType == eCellDestroyType.TriggerBonus)
                    {
                        score += chip.DestroyNeighbourCellsMatch(triggerList, originCell);
                    }
                }
            }

            // 砖块销毁回调
            chip.OnDestroyed(param);

            // 判断下一个砖块，是否可以摧毁
            if (needDestroyNextChip != null)
            {
                // Runs when the destroyed chip was blocking damage to the chips after it. It is
                // already out of _destroyableChips, so the backward search from the next chip only
                // sees the chips still before it. If none of them blocks, the chips from
                // needDestroyNextChip onward get OnExposure until one that blocks ends the walk.
                // Example: list [B, C, D] with B blocking and C not; destroying B leaves [C, D], C
                // has no blocking predecessor, so C and then D are exposed.
                if (chip.CouldBlockDamageUnder)
                {
                    // 寻找之前的砖块是否可以摧毁 
                    bool destroy = false;
                    ICellChip previousDestroyChip = GetPreviousDestroyChip(needDestroyNextChip);
                    while (previousDestroyChip != null)
                    {
                        if (previousDestroyChip.CouldBlockDamageUnder)
                        {
                            destroy = true;
                            break;
                        }

                        previousDestroyChip = GetPreviousDestroyChip(previousDestroyChip);
                    }

                    if (!destroy)
                    {
                        var nextDestroyChip = needDestroyNextChip;

                        // 往上继续遍历，并通知砖块曝光
                        while (nextDestroyChip != null)
                        {
                            nextDestroyChip.OnExposure();

                            // 是否可以继续伤害下层 
                            if (nextDestroyChip.CouldBlockDamageUnder)
                            {
                                break;
                            }
                            nextDestroyChip = GetNextDestroyChip(nextDestroyChip);
                        }
                    }
                }

                // 继续摧毁砖块（若上一个砖块 CouldBlockDamageUnder = False，会被继续摧毁）
                // 优化连锁判断
                if (!(param.DestroyEndLayer >= 0 &&
                    UtilLayer.GetInstance().IsMutex(chip.Data.group_index, (uint)param.DestroyEndLayer)))
                {
                    // The cascade is skipped when DestroyEndLayer is zero or more and the
                    // destroyed chip's group is mutex with that layer, or when the destroyed chip
                    // blocks damage under it. Otherwise the next chip is destroyed with
                    // ignoreDestroyProtect true, and its score is added to this one.
                    if (!chip.CouldBlockDamageUnder)
                    {
                        // 彩条或炸弹的爆炸
                        // 重设爆炸类型
                        if (param.DestroyType == eCellDestroyType.DestroyByKiteFly)
                        {
                            // param is the same object passed down the whole cascade, so the
                            // rewritten DestroyType holds for every later step and for the caller
                            // afterwards.
                            param.DestroyType = eCellDestroyType.MatchingCascadeKiteFly;
                        }
                        else if (param.DestroyType == eCellDestroyType.None)
                        {
                            param.DestroyType = eCellDestroyType.MatchingCascade;
                        }

                        score += InnerDestroy(needDestroyNextChip, param, triggerList, true);
                    }
                }
            }

            // 判断当前格子是否是收集点
            if (this.Collector != null)
            {
                // Runs for every chip reported here, after the neighbour damage and any cascade
                // have finished.
                this.Collector.Collect(this);
            }

            return score;
        }
    }
}
