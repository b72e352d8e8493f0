/*
 * Multi-cell chip of the given width and height with global damage protection switched off.
 */
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class ChipAppleStove : ChipBase
    {
        public ChipAppleStove(PBChip data, int grade, int width, int height) : base(data, grade, width, height)
        {
            _useGlobalDamageProtect = false;
        }
    }
}
