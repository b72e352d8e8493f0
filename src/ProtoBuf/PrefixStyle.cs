/*
 * Length-prefix styles: none, base-128 varint, or a fixed 32-bit prefix in little- or big-endian
 * order.
 */
namespace ProtoBuf
{
    public enum PrefixStyle
    {
        None = 0,
        Base128 = 1,
        Fixed32 = 2,
        Fixed32BigEndian = 3,
    }
}
