/*
 * Plain coloured chip: ChipBase with generate damage protection turned on and an empty Setup.
 */
using SelbeRix.View;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class ChipColor : ChipBase
    {
        public ChipColor(PBChip data, int grade) : base(data, grade)
        {
            _useGenerateDamageProtect = true;
        }

        public override void Setup()
        {

        }
    }
}
