/*
 * A value-type entry pairing a weight with a chip id and a grade.
 */
namespace SelbeRix.Match3
{
    // 权重表
    public struct DropTableWeight
    {
        public uint Weight;
        public uint ChipId;
        public uint Grade;
    }
}
