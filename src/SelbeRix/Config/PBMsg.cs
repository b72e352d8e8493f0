/*
 * Defines the messages exchanged over the network. PBMsgRequest and PBMsgResponse carry their
 * payloads as byte arrays, next to an account id, a message id, an error code and a verify value,
 * so nothing in these types links msg_id to what the bytes contain. The remaining classes cover an
 * account check at login with its token reply, an error with two parameters, and a user-account
 * request that embeds PBDeviceInfo. Several members are properties over public backing fields and
 * are marked IsRequired. Those members have no DefaultValue or initializer, so they hold 0 or null
 * until assigned.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;  // DefaultValueAttribute 
using ProtoBuf;

namespace SelbeRix.Config
{
    /// <summary>
    /// Tags in this message start at 2.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBMsgRequest")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMsgRequest")]
    [global::System.Serializable]
    public class PBMsgRequest
    {
        public PBMsgRequest() {}
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"account_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("account_id")]
        public string account_id = "";

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"msg_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("msg_id")]
        public int msg_id;

        /// <summary>
        /// A byte[] whose DefaultValue is null. A null array is skipped, while an empty array is
        /// not null and is written as a zero-length field. In XML the bytes become a base64
        /// attribute value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"verify_msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(byte[]))]
        [System.Xml.Serialization.XmlAttributeAttribute("verify_msg")]
        public byte[] verify_msg;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(byte[]))]
        [System.Xml.Serialization.XmlAttributeAttribute("msg")]
        public byte[] msg;
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBMsgResponse")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMsgResponse")]
    [global::System.Serializable]
    public class PBMsgResponse
    {
        public PBMsgResponse() {}

        /// <summary>
        /// 0 is the DefaultValue and is not written, so a response with no tag 1 reads as error 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"error", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("error")]
        public int error;

        /// <summary>
        /// Unlike the request's byte[] verify_msg, this one is an unsigned varint. A value of 0 is
        /// left out, and large values take up to ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"verify_msg", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        [System.Xml.Serialization.XmlAttributeAttribute("verify_msg")]
        public ulong verify_msg;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(byte[]))]
        [System.Xml.Serialization.XmlAttributeAttribute("msg")]
        public byte[] msg;
    }

    /// <summary>
    /// login_type carries tag 2 but is declared first. protobuf-net writes in tag order, so
    /// session_key (tag 1) comes before it in the bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBLoginCheckAccountRequest")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLoginCheckAccountRequest")]
    [global::System.Serializable]
    public class PBLoginCheckAccountRequest
    {
        public PBLoginCheckAccountRequest() {}
        /// <summary>
        /// The login_type property only forwards to this field, so setting either one changes the
        /// value that gets serialized.
        /// </summary>
        public int _login_type;
        /// <summary>
        /// IsRequired with no DefaultValue makes protobuf-net write tag 2 even when the value is 0.
        /// The receiver therefore always sees a login type, even when it is zero.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"login_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.Xml.Serialization.XmlAttributeAttribute("login_type")]
		public int login_type
        {
            get { return _login_type; }
            set { _login_type = value; }
        }
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"session_key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("session_key")]
        public string session_key = "";

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"account_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("account_id")]
        public string account_id = "";
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBLoginCheckAccountResponse")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLoginCheckAccountResponse")]
    [global::System.Serializable]
    public class PBLoginCheckAccountResponse
    {
        public PBLoginCheckAccountResponse() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("token")]
        public string token = "";
    }

    /// <summary>
    /// ZigZag encodes both parameters as sint32, mapping -1 to 1, 1 to 2 and -2 to 3. Small
    /// negative values take one byte instead of the ten that TwosComplement needs. The receiver
    /// must decode these fields as sint32, because reading the same bytes as a plain int32 turns -1
    /// into 1.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SCErrorMsg")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SCErrorMsg")]
    [global::System.Serializable]
    public class SCErrorMsg
    {
        public SCErrorMsg() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"param1", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("param1")]
        public int param1;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"param2", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("param2")]
        public int param2;
    }

    /// <summary>
    /// All four strings are required and have no initializer, so a new instance holds null in each
    /// of them until they are assigned.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBDeviceInfo")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBDeviceInfo")]
    [global::System.Serializable]
    public class PBDeviceInfo
    {
        public PBDeviceInfo() {}
        public string _uniq_ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"uniq_ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttributeAttribute("uniq_ID")]
		public string uniq_ID
        {
            get { return _uniq_ID; }
            set { _uniq_ID = value; }
        }
        public string _device_name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"device_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttributeAttribute("device_name")]
		public string device_name
        {
            get { return _device_name; }
            set { _device_name = value; }
        }
        public string _operating_system;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"operating_system", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttributeAttribute("operating_system")]
		public string operating_system
        {
            get { return _operating_system; }
            set { _operating_system = value; }
        }
        public string _os_type;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"os_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttributeAttribute("os_type")]
		public string os_type
        {
            get { return _os_type; }
            set { _os_type = value; }
        }
    }

    /// <summary>
    /// The backing fields of the required members version, device_info and channel carry XmlIgnore.
    /// XML output therefore has only the property forms of these members. account_name and
    /// account_id are optional, start as "", and are left out when empty.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBGetUserAccountRequest")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBGetUserAccountRequest")]
    [global::System.Serializable]
    public class PBGetUserAccountRequest
    {
        public PBGetUserAccountRequest() {}
        [System.Xml.Serialization.XmlIgnore]
        public string _version;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttributeAttribute("version")]
		public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"account_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("account_name")]
        public string account_name = "";

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"account_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("account_id")]
        public string account_id = "";

        [System.Xml.Serialization.XmlIgnore]
        public PBDeviceInfo _device_info;
        /// <summary>
        /// The nested PBDeviceInfo is written as a sub-message under tag 4 and as a device_info
        /// child element in XML. It is the only element in this class; every other member is an XML
        /// attribute.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"device_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("device_info", Order = 4)]
		public PBDeviceInfo device_info
        {
            get { return _device_info; }
            set { _device_info = value; }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string _channel;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"channel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttributeAttribute("channel")]
		public string channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
    }
}
