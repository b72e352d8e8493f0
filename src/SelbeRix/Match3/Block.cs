/*
 * Chip type with ChipBase behaviour unchanged, one cell in size.
 */
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class Block : ChipBase
    {
        public Block(PBChip data, int grade) : base(data, grade)
        {
        }
    }
}
