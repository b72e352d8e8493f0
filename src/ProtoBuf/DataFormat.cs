/*
 * Encoding choices for protobuf fields, with Default as the zero value.
 */
namespace ProtoBuf
{
    public enum DataFormat
    {
        Default = 0,
        ZigZag = 1,
        TwosComplement = 2,
        FixedSize = 3,
        Group = 4,
    }
}
