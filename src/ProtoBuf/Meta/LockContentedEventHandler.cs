/*
 * Event handler signature that receives the sender and a LockContentedEventArgs.
 */
namespace ProtoBuf.Meta
{
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
