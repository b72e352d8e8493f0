/*
 * Declares protobuf-net message contracts: an empty message, a trigger event notice, a 3D
 * position, and several user and character records. protobuf-net reads the ProtoMember attributes
 * to map each property to a wire tag and encoding, and a member equal to its DefaultValue is not
 * written. Each class also implements IExtensible, so fields it does not declare are kept in an
 * extension object and written back out when the message is serialized again.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
using global::System;

//CS conversion from Google's Protobuf sources:
//Source file: Match3_client_to_server_messages.proto
// Note: requires additional types generated from: Match3_client_to_server_messages.proto
//
namespace JALDATIX
{
    /// <summary>
    /// Has no fields, so it serializes to zero bytes and can stand in where a message body is
    /// needed.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBMsgEmpty")]
    public class PBMsgEmpty : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// protobuf-net calls this parameterless constructor to create instances while reading.
        /// </summary>
        public PBMsgEmpty() {}

        /// <summary>
        /// Stays null until GetExtensionObject is asked to create it, which protobuf-net does when
        /// it reads a field the class does not declare.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Implemented explicitly, so the extension store is reachable only through IExtensible,
        /// not as a public member.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Carries one event code under tag 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBTriggerEventNotice")]
    public class PBTriggerEventNotice : global::ProtoBuf.IExtensible
    {
        public PBTriggerEventNotice() {}
        
        /// <summary>
        /// Event_None is both the initial value and the declared default, so a notice holding
        /// Event_None writes no bytes for this field, and a reader that finds none gets Event_None.
        /// </summary>
        private JALDATIX.ETriggerEventCode _event_code = JALDATIX.ETriggerEventCode.Event_None;
        /// <summary>
        /// TwosComplement writes the enum as a plain varint: small values take one byte, while a
        /// negative value would take ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"event_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(JALDATIX.ETriggerEventCode.Event_None)]
        public JALDATIX.ETriggerEventCode event_code
        {
            // protobuf-net reads and writes through this property rather than the backing field.
            get { return _event_code; }
            set { _event_code = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBPosition")]
    public class PBPosition : global::ProtoBuf.IExtensible
    {
        public PBPosition() {}
        
        /// <summary>
        /// FixedSize writes each float as four bytes after its tag, whatever its value. A
        /// coordinate of 0 is skipped because it equals the default.
        /// </summary>
        private float _x = default(float);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float x
        {
            get { return _x; }
            set { _x = value; }
        }
        /// <summary>
        /// y and z follow the same pattern with tags 2 and 3. The tag numbers, not the names,
        /// identify fields on the wire, so changing them breaks reading of data written before.
        /// </summary>
        private float _y = default(float);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float y
        {
            get { return _y; }
            set { _y = value; }
        }
        private float _z = default(float);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"z", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float z
        {
            get { return _z; }
            set { _z = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBUserTinyInfo")]
    public class PBUserTinyInfo : global::ProtoBuf.IExtensible
    {
        public PBUserTinyInfo() {}
        
        /// <summary>
        /// A uint with TwosComplement is written as an unsigned varint: ids up to 127 take one
        /// byte, and up to 16383 take two.
        /// </summary>
        private uint _user_id = default(uint);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        /// <summary>
        /// Strings start empty rather than null and have "" as their default, so an empty name is
        /// not written and a reader without the field also sees "".
        /// </summary>
        private string _nick_name = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"nick_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string nick_name
        {
            get { return _nick_name; }
            set { _nick_name = value; }
        }
        private string _head_icon = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"head_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string head_icon
        {
            get { return _head_icon; }
            set { _head_icon = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBUserBalance")]
    public class PBUserBalance : global::ProtoBuf.IExtensible
    {
        public PBUserBalance() {}
        
        /// <summary>
        /// The balance fields are signed ints sent without zigzag encoding, so a negative amount
        /// takes ten bytes.
        /// </summary>
        private int _diamonds = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"diamonds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int diamonds
        {
            get { return _diamonds; }
            set { _diamonds = value; }
        }
        private int _gold_beans = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"gold_beans", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int gold_beans
        {
            get { return _gold_beans; }
            set { _gold_beans = value; }
        }
        private int _room_cards = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"room_cards", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int room_cards
        {
            get { return _room_cards; }
            set { _room_cards = value; }
        }
        /// <summary>
        /// Tag 6 follows tag 3. Values a sender puts under tags 4 or 5 are not mapped here and end
        /// up in the extension object.
        /// </summary>
        private string _check_sum = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"check_sum", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string check_sum
        {
            get { return _check_sum; }
            set { _check_sum = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBCharBaseInfo")]
    public class PBCharBaseInfo : global::ProtoBuf.IExtensible
    {
        public PBCharBaseInfo() {}
        
        private uint _char_id = default(uint);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"char_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint char_id
        {
            get { return _char_id; }
            set { _char_id = value; }
        }
        private int _level = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private string _name = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// default(EGenderType) is the enum's zero value, which is never written.
        /// </summary>
        private JALDATIX.EGenderType _gender = default(JALDATIX.EGenderType);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"gender", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(JALDATIX.EGenderType))]
        public JALDATIX.EGenderType gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        private string _head_icon = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"head_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string head_icon
        {
            get { return _head_icon; }
            set { _head_icon = value; }
        }
        /// <summary>
        /// Nested messages default to null, and a null member is skipped when writing. Reading
        /// creates the object only if the field is present, so callers must check for null.
        /// </summary>
        private JALDATIX.PBCharFeature _feature = null;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"feature", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public JALDATIX.PBCharFeature feature
        {
            get { return _feature; }
            set { _feature = value; }
        }
        /// <summary>
        /// Same PBUserBalance type as above, sent as a length-prefixed submessage under tag 9.
        /// </summary>
        private JALDATIX.PBUserBalance _balance = null;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"balance", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public JALDATIX.PBUserBalance balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Shares several fields with PBCharBaseInfo, but level, name, head_icon, gender and balance
    /// use other tag numbers here, so bytes written as one type cannot be read as the other.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBCharDetailInfo")]
    public class PBCharDetailInfo : global::ProtoBuf.IExtensible
    {
        public PBCharDetailInfo() {}
        
        private uint _char_id = default(uint);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"char_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint char_id
        {
            get { return _char_id; }
            set { _char_id = value; }
        }
        private JALDATIX.PBEntityInfo _entity = null;
        /// <summary>
        /// Default format for a message member means a length-prefixed submessage; it is null until
        /// set or read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"entity", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public JALDATIX.PBEntityInfo entity
        {
            get { return _entity; }
            set { _entity = value; }
        }
        private int _level = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private string _name = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _head_icon = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"head_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string head_icon
        {
            get { return _head_icon; }
            set { _head_icon = value; }
        }
        private JALDATIX.EGenderType _gender = default(JALDATIX.EGenderType);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"gender", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(JALDATIX.EGenderType))]
        public JALDATIX.EGenderType gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        /// <summary>
        /// club_id and room_id are unsigned varints defaulting to 0, so a zero value sends nothing.
        /// </summary>
        private uint _club_id = default(uint);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"club_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint club_id
        {
            get { return _club_id; }
            set { _club_id = value; }
        }
        private string _club_name = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"club_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string club_name
        {
            get { return _club_name; }
            set { _club_name = value; }
        }
        private uint _room_id = default(uint);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"room_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint room_id
        {
            get { return _room_id; }
            set { _room_id = value; }
        }
        /// <summary>
        /// The same balance type, this time under tag 12.
        /// </summary>
        private JALDATIX.PBUserBalance _balance = null;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"balance", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public JALDATIX.PBUserBalance balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        /// <summary>
        /// Tag 13, an unsigned varint like the ids above.
        /// </summary>
        private uint _pad = default(uint);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"pad", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint pad
        {
            get { return _pad; }
            set { _pad = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
