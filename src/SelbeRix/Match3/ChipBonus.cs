/*
 * Bonus chip: ChipBase with generate damage protection turned on and a settable MatchGenerateFrame
 * starting at 0; Trigger does nothing and OnDamage defers to the base.
 */
using SelbeRix.View;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class ChipBonus : ChipBase
    {
        public ChipBonus(PBChip data, int grade) : base(data, grade)
        {
            _useGenerateDamageProtect = true;
            MatchGenerateFrame = 0;
        }

        public int MatchGenerateFrame { get; set; }

        public void Trigger()
        {
        }

        protected override int OnDamage(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null)
        {
            return base.OnDamage(param, triggerList, fromCell);
        }
    }
}
