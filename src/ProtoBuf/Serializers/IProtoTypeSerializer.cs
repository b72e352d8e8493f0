/*
 * Type-level serializer contract: it checks for and invokes callbacks by callback type, and
 * creates instances from a reader when CanCreateInstance reports that this is possible.
 */
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        bool HasCallbacks(TypeModel.CallbackType callbackType);

        bool CanCreateInstance();

        object CreateInstance(ProtoReader source);

        void Callback(object value, TypeModel.CallbackType callbackType, SerializationContext context);
    }
}
