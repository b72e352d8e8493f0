/*
 * Protobuf-net message with two int time fields at tags 1 and 2, both varint-encoded and omitted
 * when 0, plus an extension slot for unknown fields.
 */
using System;
using ProtoBuf;

namespace JALDATIX
{
    /// <summary>
    /// 心跳包
    /// </summary>
    [ProtoContract(Name = @"PBPingMessage")]
    [System.Serializable]
    public class PBPingMessage : IExtensible
    {
        /// <summary>
        /// 发包时间(ms)
        /// </summary>
        private int _send_time;
        /// <summary>
        /// Plain TwosComplement int. A value such as 1500 takes two bytes after the tag, but any
        /// negative value takes ten, and 0 is not sent at all, so it reads back the same as a
        /// missing field.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"send_time", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int send_time
        {
            get { return _send_time; }
            set { _send_time = value; }
        }
        /// <summary>
        /// 收包时间(ms)
        /// </summary>
        private int _recv_time;
        [ProtoMember(2, IsRequired = false, Name = @"recv_time", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int recv_time
        {
            get { return _recv_time; }
            set { _recv_time = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
