/*
 * Implemented by types that expose an extension object, with a flag that asks for it to be created
 * when missing.
 */
namespace ProtoBuf
{
    public interface IExtensible
    {
        IExtension GetExtensionObject(bool createIfMissing);
    }
}
