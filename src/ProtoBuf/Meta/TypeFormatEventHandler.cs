/*
 * Event handler signature that receives the sender and a TypeFormatEventArgs instance.
 */
namespace ProtoBuf.Meta
{
    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}
