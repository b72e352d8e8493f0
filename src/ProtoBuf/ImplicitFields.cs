/*
 * Choices for which members are serialized implicitly, with None as the zero default.
 */
namespace ProtoBuf
{
    public enum ImplicitFields
    {
        None = 0,
        AllPublic = 1,
        AllFields = 2,
    }
}
