/*
 * Protobuf-net message that carries one command string at tag 1, with an extension slot for
 * unrecognized fields.
 */
using System;
using ProtoBuf;

namespace JALDATIX
{
    /// <summary>
    /// 发送GM命令请求
    /// </summary>
    [ProtoContract(Name = @"PBMsgGMCommandRequest")]
    [System.Serializable]
    public class PBMsgGMCommandRequest : IExtensible
    {
        /// <summary>
        /// 指令
        /// </summary>
        private string _command = string.Empty;
        /// <summary>
        /// Starts as string.Empty, which equals the default, so an empty or null command is not
        /// written and an absent field reads back as empty.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"command", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(@"")]
        public string command
        {
            get { return _command; }
            set { _command = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
