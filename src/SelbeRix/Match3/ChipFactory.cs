/*
 * Builds the concrete chip object for chip data by switching on its chip type, and types without a
 * case become a plain ChipBase. Fixed footprints for case chips are set here. A rocket that may be
 * either direction is settled to one by a random draw.
 */
using SelbeRix.View;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3
{
    public static class ChipFactory
    {
        //从棋子数据创建一个实例
        //grade: 坚固度
        public static ICellChip New(PBChip data, int grade, PBGroupInfo groupInfo = null, bool hasCap = false)
        {
            switch(data.chip_type)
            {
                case EChipType.CT_Color:
                    return new ChipColor(data, grade);
                case EChipType.CT_Bonus:
                    if(data.bonus_type == EBonusType.Bonus_HRocket_Or_VRocket)
                    {
                        // A draw of 0 picks the horizontal rocket and any other value the vertical
                        // one; the chip is built from that rocket's data instead of the given
                        // data.
                        var id = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(2);
                        var bonusType = id == 0 ? EBonusType.Bonus_HRocket : EBonusType.Bonus_VRocket;
                        data = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(bonusType);
                    }
                    return new ChipBonus(data, grade);
                case EChipType.CT_Block:
                    return new Block(data, grade);
                case EChipType.CT_Wall:
                    // Tree walls become ChipVine; pipe walls and every other wall id become
                    // ChipPipes.
                    if(data.chip_id == (uint)ESpecialType.ST_TreeWall)
                    {
                        return new ChipVine(data, grade);
                    }
                    else if(data.chip_id == (uint)ESpecialType.ST_PipeWall)
                    {
                        return new ChipPipes(data, grade);
                    }
                    return new ChipPipes(data, grade);
                // Case chips get fixed footprints: 1x2 and 2x1 flowerbeds and a 2x2 apple stove.
                case EChipType.CT_Case1x2:
                    return new ChipFlowerbed(data, grade, 1, 2);
                case EChipType.CT_Case2x1:
                    return new ChipFlowerbed(data, grade, 2, 1);
                case EChipType.CT_RedCarpet:
                    return new ChipRedCarpet(data, grade);
                case EChipType.CT_Mailbox:
                    return new ChipMailbox(data, grade, hasCap);
                case EChipType.CT_Recycle:
                    return new ChipRecycle(data, grade);
                case EChipType.CT_Leaves:
                    return new ChipLeaves(data, grade);
                case EChipType.CT_Gnomes:
                    return new ChipGnomes(data, grade, groupInfo);
                case EChipType.CT_Case2x2:
                    return new ChipAppleStove(data, grade, 2, 2);
                case EChipType.CT_Foam:
                    return new ChipFoam(data, grade);
                case EChipType.CT_ConveyorBelt:
                    return new ChipConveyorBelt(data, grade, groupInfo);
                case EChipType.CT_Jelly:
                    return new ChipJelly(data, grade);
                case EChipType.CT_RedCarpetPath:
                    return new ChipRedCarpetPath(data, grade, groupInfo);
                case EChipType.CT_Soil:
                    return new ChipSoil(data, grade);
                default:
                    return new ChipBase(data, grade);
            }
        }
    }
}
