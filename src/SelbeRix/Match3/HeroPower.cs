/*
 * Tracks a hero skill that charges by collecting one chip type and, once charged, yields another
 * chip type. Callers add to the charge through Collect, test IsActived, then call Trigger, which
 * hands the produced chip id and count to a callback and empties the charge.
 */
using SelbeRix.Config;
using System;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class HeroPower : PBDataHandler<PBHero>
    {
        public HeroPower(PBHero data) : base(data)
        {
            heroId = data.hero_id;
            initChipId = data.skill.init_item.chip_id;
            initChipCount = data.skill.init_item.number;
            if (data.skill.create_item == null)
            {
                // A skill without create_item produces chip id 0 with count 0.
                finalChipId = 0;
                finalChipCount = 0;
            }
            else
            {
                finalChipId = data.skill.create_item.chip_id;
                finalChipCount = data.skill.create_item.number;
            }
            collectedCount = 0;
        }

        //已经积累的数量
        public int collectedCount { get; private set; }

        public int heroId { get; private set; }

        //积累的啥子元素 ID
        public uint initChipId { get; private set; }

        //积累需要元素数量
        public int initChipCount { get; private set; }

        //技能触发时生成的元素
        public uint finalChipId { get; private set; }
        public int finalChipCount { get; private set; }

        public bool IsActived()
        {
            if (collectedCount >= initChipCount)
            {
                return true;
            }

            return false;
        }

        // 获取实际积累数量
        public void Collect(Func<uint, int> getTargetCount)
        {
            // The function receives initChipId and returns how many were gathered; that amount is
            // added as is, so a negative return lowers the charge.
            int collectCount = getTargetCount.Invoke(initChipId);
            collectedCount += collectCount;
        }

        public void Trigger(Action<uint, int> triggered)
        {
            triggered?.Invoke(finalChipId, finalChipCount);
            // The reset happens whether or not the skill was charged or a callback was given, so
            // callers check IsActived first.
            collectedCount = 0;
        }
    }
}
