/*
 * Plain data contracts with no behavior, each mapped twice: to protobuf-net through ProtoContract
 * and ProtoMember tags, and to XmlSerializer through XmlType, XmlAttribute and XmlElement. Scalar
 * members become XML attributes, while nested messages and lists become XML elements, because
 * attributes cannot hold complex values. Some classes nest others from this file, such as the
 * SCMailCount inside PBGetUserAccountResponse, and the mail classes carry lists of ids or of
 * PBMailData. No state is shared and no call order is needed; each object is filled, serialized
 * and read back as a whole.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config { 
    /// <summary>
    /// On the protobuf wire each member is identified only by its tag number, so tags 6 and 5 below
    /// can be declared out of order. Moving a line is harmless, but renumbering a tag breaks
    /// readers of existing data.
    /// </summary>
    [Serializable, ProtoContract(Name=@"PBGetUserAccountResponse")]
    [XmlType(TypeName="PBGetUserAccountResponse")]
    public  class PBGetUserAccountResponse
    {
        
        /// <summary>
        /// protobuf-net leaves a null nested message out of the output, so a receiver must expect
        /// player_data to stay null when the sender had none.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"player_data", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("player_data", Order=1)]
        public PBPlayerProfile player_data = null;
        /// <summary>
        /// TwosComplement on an unsigned value is a plain varint: a value below 128 takes one byte,
        /// and each further seven bits add one more byte.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"server_time", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(ulong))]
        [XmlAttribute("server_time")]
        public ulong server_time = default(ulong);
        [ProtoMember(3, IsRequired = false, Name=@"b_new_player", DataFormat = DataFormat.Default)]
        [DefaultValue(default(bool))]
        [XmlAttribute("b_new_player")]
        public bool b_new_player = default(bool);
        /// <summary>
        /// DefaultValue matches the initializer, so protobuf-net does not write an empty string,
        /// and a reader that gets no field keeps the initializer. Empty and absent therefore look
        /// the same on the wire.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name=@"local_version", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("local_version")]
        public string local_version = "";
        /// <summary>
        /// false is the default, so this flag is written only when it is true.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name=@"force_use_server", DataFormat = DataFormat.Default)]
        [DefaultValue(default(bool))]
        [XmlAttribute("force_use_server")]
        public bool force_use_server = default(bool);
        /// <summary>
        /// XmlSerializer requires Order on every element member of the class once any member uses
        /// it. The values need not be consecutive, so 1 and 7 here simply mirror the protobuf tags.
        /// </summary>
        [ProtoMember(7, IsRequired = false, Name=@"mail_count", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("mail_count", Order=7)]
        public SCMailCount mail_count = null;
  
    }

    /// <summary>
    /// Every member starts at its DefaultValue (null, empty, false, 0), so a fresh instance
    /// serializes to zero protobuf bytes until fields are set.
    /// </summary>
    [Serializable, ProtoContract(Name=@"PBSavePlayerDataRequest")]
    [XmlType(TypeName="PBSavePlayerDataRequest")]
    public  class PBSavePlayerDataRequest
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"player_data", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("player_data", Order=1)]
        public PBPlayerProfile player_data = null;
        [ProtoMember(2, IsRequired = false, Name=@"version", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("version")]
        public string version = "";
        [ProtoMember(3, IsRequired = false, Name=@"b_force", DataFormat = DataFormat.Default)]
        [DefaultValue(default(bool))]
        [XmlAttribute("b_force")]
        public bool b_force = default(bool);
        [ProtoMember(4, IsRequired = false, Name=@"local_time", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(ulong))]
        [XmlAttribute("local_time")]
        public ulong local_time = default(ulong);
  
    }

    [Serializable, ProtoContract(Name=@"PBSavePlayerDataResponse")]
    [XmlType(TypeName="PBSavePlayerDataResponse")]
    public  class PBSavePlayerDataResponse
    {
        
        /// <summary>
        /// An enum is written as a varint of its numeric value. The value 0,
        /// default(EUserDenialType), is never written, so 0 and absent cannot be told apart.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(EUserDenialType))]
        [XmlAttribute("type")]
        public EUserDenialType type = default(EUserDenialType);
        [ProtoMember(2, IsRequired = false, Name=@"save_version", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("save_version")]
        public string save_version = "";
  
    }

    [Serializable, ProtoContract(Name=@"PBPlayerPicDataRequest")]
    [XmlType(TypeName="PBPlayerPicDataRequest")]
    public  class PBPlayerPicDataRequest
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(EUserPicOperatorType))]
        [XmlAttribute("type")]
        public EUserPicOperatorType type = default(EUserPicOperatorType);
        /// <summary>
        /// A negative int under TwosComplement is sign-extended to 64 bits before varint encoding,
        /// so -1 costs ten bytes; 0 is omitted.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"permit_id", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        [XmlAttribute("permit_id")]
        public int permit_id = default(int);
        /// <summary>
        /// Only a non-null pic_data is written; being a nested message, it is length-prefixed under
        /// tag 3.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name=@"pic_data", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("pic_data", Order=3)]
        public PBPermitPicData pic_data = null;
  
    }

    [Serializable, ProtoContract(Name=@"PBPlayerPicDataResponse")]
    [XmlType(TypeName="PBPlayerPicDataResponse")]
    public  class PBPlayerPicDataResponse
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"pic_data", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("pic_data", Order=1)]
        public PBPermitPicData pic_data = null;
  
    }

    [Serializable, ProtoContract(Name=@"CSPlayerOperator")]
    [XmlType(TypeName="CSPlayerOperator")]
    public  class CSPlayerOperator
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(E_PLAYER_OPERATOR_TYPE))]
        [XmlAttribute("type")]
        public E_PLAYER_OPERATOR_TYPE type = default(E_PLAYER_OPERATOR_TYPE);
        /// <summary>
        /// ZigZag maps signed values to small unsigned ones before varint encoding (0→0, -1→1, 1→2,
        /// -2→3), so small negatives stay one byte. A peer must decode this tag with the same
        /// format.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"param0", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("param0")]
        public int param0 = default(int);
  
    }

    [Serializable, ProtoContract(Name=@"SCPlayerOperator")]
    [XmlType(TypeName="SCPlayerOperator")]
    public  class SCPlayerOperator
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(E_PLAYER_OPERATOR_TYPE))]
        [XmlAttribute("type")]
        public E_PLAYER_OPERATOR_TYPE type = default(E_PLAYER_OPERATOR_TYPE);
  
    }

    [Serializable, ProtoContract(Name=@"CSGetServerDataVersion")]
    [XmlType(TypeName="CSGetServerDataVersion")]
    public  class CSGetServerDataVersion
    {
        
        /// <summary>
        /// The backing field carries no ProtoMember, so protobuf-net reads and writes the value
        /// only through the version property.
        /// </summary>
        public string _version;
        /// <summary>
        /// Required members carry no DefaultValue, so protobuf-net writes this one even when it is
        /// an empty string.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name=@"version", DataFormat = DataFormat.Default)]
        [XmlAttribute("version")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
  
    }

    [Serializable, ProtoContract(Name=@"SCGetServerDataVersion")]
    [XmlType(TypeName="SCGetServerDataVersion")]
    public  class SCGetServerDataVersion
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"version", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("version")]
        public string version = "";
  
    }

    [Serializable, ProtoContract(Name=@"CSSignOperator")]
    [XmlType(TypeName="CSSignOperator")]
    public  class CSSignOperator
    {
        /// <summary>
        /// With type at 0 the whole message serializes to zero bytes, and the receiver sees the
        /// same default as an omitted field.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(E_SIGN_TYPE))]
        [XmlAttribute("type")]
        public E_SIGN_TYPE type = default(E_SIGN_TYPE);
  
    }

    [Serializable, ProtoContract(Name=@"SCSignData")]
    [XmlType(TypeName="SCSignData")]
    public  class SCSignData
    {
        
        /// <summary>
        /// ZigZag is used here while lastSignTime uses a plain varint, so each tag must be decoded
        /// with its own format.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"signCount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("signCount")]
        public int signCount = default(int);
        [ProtoMember(2, IsRequired = false, Name=@"lastSignTime", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        [XmlAttribute("lastSignTime")]
        public uint lastSignTime = default(uint);
  
    }

    [Serializable, ProtoContract(Name=@"CSAutographOperator")]
    [XmlType(TypeName="CSAutographOperator")]
    public  class CSAutographOperator
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        [XmlAttribute("id")]
        public int id = default(int);
        [ProtoMember(2, IsRequired = false, Name=@"content", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("content")]
        public string content = "";
  
    }

    [Serializable, ProtoContract(Name=@"CSNoticeRewardOperator")]
    [XmlType(TypeName="CSNoticeRewardOperator")]
    public  class CSNoticeRewardOperator
    {
        
        /// <summary>
        /// This id is a string, unlike the int id fields of CSAutographOperator and
        /// CSRechargeOperator. Tag 1 therefore has a different wire type, and these messages cannot
        /// be read as one another.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("id")]
        public string id = "";
  
    }

    /// <summary>
    /// Members mix encodings: plat and tid are strings, while type and id use ZigZag. A ZigZag
    /// value read as a plain varint comes out wrong, for example 3 is written as 6 and would be
    /// read as 6.
    /// </summary>
    [Serializable, ProtoContract(Name=@"CSRechargeOperator")]
    [XmlType(TypeName="CSRechargeOperator")]
    public  class CSRechargeOperator
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"plat", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("plat")]
        public string plat = "";
        [ProtoMember(2, IsRequired = false, Name=@"rmb", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(double))]
        [XmlAttribute("rmb")]
        public double rmb = default(double);
        [ProtoMember(3, IsRequired = false, Name=@"type", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("type")]
        public int type = default(int);
        [ProtoMember(4, IsRequired = false, Name=@"id", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("id")]
        public int id = default(int);
        [ProtoMember(5, IsRequired = false, Name=@"tid", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("tid")]
        public string tid = "";
  
    }

    [Serializable, ProtoContract(Name=@"SCRechargeData")]
    [XmlType(TypeName="SCRechargeData")]
    public  class SCRechargeData
    {
        
        [ProtoMember(1, IsRequired = false, Name=@"orderId", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("orderId")]
        public string orderId = "";
        /// <summary>
        /// silver is unsigned, so it cannot carry a negative amount; 0 is omitted from the output.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"silver", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        [XmlAttribute("silver")]
        public uint silver = default(uint);
  
    }

    [Serializable, ProtoContract(Name=@"CSBuyItemOperator")]
    [XmlType(TypeName="CSBuyItemOperator")]
    public  class CSBuyItemOperator
    {
        
        /// <summary>
        /// All three members are unsigned, so negative amounts cannot be represented, and a 0 in
        /// any of them is not written.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        [XmlAttribute("type")]
        public uint type = default(uint);
        [ProtoMember(2, IsRequired = false, Name=@"energy", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        [XmlAttribute("energy")]
        public uint energy = default(uint);
        [ProtoMember(3, IsRequired = false, Name=@"coin", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        [XmlAttribute("coin")]
        public uint coin = default(uint);
  
    }

    [Serializable, ProtoContract(Name=@"CSClearAllData")]
    [XmlType(TypeName="CSClearAllData")]
    public  class CSClearAllData
    {
        
        /// <summary>
        /// This flag is a ZigZag int, not a bool. Since 0 is omitted, a receiver cannot tell 0 from
        /// a missing field.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"isClearAll", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("isClearAll")]
        public int isClearAll = default(int);
  
    }

    [Serializable, ProtoContract(Name=@"SCGameState")]
    [XmlType(TypeName="SCGameState")]
    public  class SCGameState
    {
        
        /// <summary>
        /// protobuf-net ignores this public field because it has no ProtoMember; the status
        /// property below carries the mapping.
        /// </summary>
        public E_GAME_STATE _status = default(E_GAME_STATE);
        /// <summary>
        /// status is required, so it is written even when it equals default(E_GAME_STATE), while
        /// param1 and param2 are dropped at 0.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name=@"status", DataFormat = DataFormat.TwosComplement)]
        [XmlAttribute("status")]
        public E_GAME_STATE status
        {
            get { return _status; }
            set { _status = value; }
        }
        [ProtoMember(2, IsRequired = false, Name=@"param1", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("param1")]
        public int param1 = default(int);
        [ProtoMember(3, IsRequired = false, Name=@"param2", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("param2")]
        public int param2 = default(int);
  
    }

    /// <summary>
    /// oldAccount, accountName and verfifySign are required and written on every serialization,
    /// while type is optional and dropped at 0. The Name strings are the XML attribute names peers
    /// match on, so they must stay exactly as written even though protobuf matches only by tag.
    /// </summary>
    [Serializable, ProtoContract(Name=@"CSBindAccount")]
    [XmlType(TypeName="CSBindAccount")]
    public  class CSBindAccount
    {
        
        /// <summary>
        /// Like the other underscore fields in this class, this has no ProtoMember, so its value
        /// reaches the wire only through the property that follows.
        /// </summary>
        public int _oldAccount;
        /// <summary>
        /// As a ZigZag int, a negative account value stays short: -5 encodes as 9, one byte.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name=@"oldAccount", DataFormat = DataFormat.ZigZag)]
        [XmlAttribute("oldAccount")]
        public int oldAccount
        {
            get { return _oldAccount; }
            set { _oldAccount = value; }
        }
        public string _accountName;
        [ProtoMember(2, IsRequired = true, Name=@"accountName", DataFormat = DataFormat.Default)]
        [XmlAttribute("accountName")]
        public string accountName
        {
            get { return _accountName; }
            set { _accountName = value; }
        }
        public string _verfifySign;
        [ProtoMember(3, IsRequired = true, Name=@"verfifySign", DataFormat = DataFormat.Default)]
        [XmlAttribute("verfifySign")]
        public string verfifySign
        {
            get { return _verfifySign; }
            set { _verfifySign = value; }
        }
        /// <summary>
        /// The enum uses TwosComplement, so unlike the ZigZag oldAccount, a negative value here
        /// would cost ten bytes.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(E_BIND_ACCOUNT_TYPE))]
        [XmlAttribute("type")]
        public E_BIND_ACCOUNT_TYPE type = default(E_BIND_ACCOUNT_TYPE);
  
    }

    [Serializable, ProtoContract(Name=@"SCBindAccount")]
    [XmlType(TypeName="SCBindAccount")]
    public  class SCBindAccount
    {
        
        /// <summary>
        /// XmlIgnore keeps this public backing field out of the XML output, so the value appears
        /// once, as the successed attribute.
        /// </summary>
        [XmlIgnore]
        public bool _successed;
        [ProtoMember(1, IsRequired = true, Name=@"successed", DataFormat = DataFormat.Default)]
        [XmlAttribute("successed")]
        public bool successed
        {
            get { return _successed; }
            set { _successed = value; }
        }
        /// <summary>
        /// This is the class's only XML element, so its Order of 2 is the only ordering
        /// XmlSerializer checks. It stays null and unwritten unless the sender sets it.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"plyaerData", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("plyaerData", Order=2)]
        public PBPlayerProfile plyaerData = null;
        /// <summary>
        /// serverTime is a plain unsigned varint and is dropped when 0.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name=@"serverTime", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(ulong))]
        [XmlAttribute("serverTime")]
        public ulong serverTime = default(ulong);
        [ProtoMember(4, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(E_BIND_ACCOUNT_TYPE))]
        [XmlAttribute("type")]
        public E_BIND_ACCOUNT_TYPE type = default(E_BIND_ACCOUNT_TYPE);
  
    }

    [Serializable, ProtoContract(Name=@"SCUserDenial")]
    [XmlType(TypeName="SCUserDenial")]
    public  class SCUserDenial
    {
        
        /// <summary>
        /// The only member is required, so unlike PBSavePlayerDataResponse.type, a 0 value is still
        /// written and the message is never empty.
        /// </summary>
        public EUserDenialType _type = default(EUserDenialType);
        [ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [XmlAttribute("type")]
        public EUserDenialType type
        {
            get { return _type; }
            set { _type = value; }
        }
  
    }

    [Serializable, ProtoContract(Name=@"SCMailCount")]
    [XmlType(TypeName="SCMailCount")]
    public  class SCMailCount
    {
        
        /// <summary>
        /// These counters use ZigZag, so they tolerate negative values cheaply. The object travels
        /// nested at tag 7 of PBGetUserAccountResponse, where a null reference is not written at
        /// all.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"mailCount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("mailCount")]
        public int mailCount = default(int);
        [ProtoMember(2, IsRequired = false, Name=@"energySendCount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("energySendCount")]
        public int energySendCount = default(int);
        [ProtoMember(3, IsRequired = false, Name=@"energyApplyCount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("energyApplyCount")]
        public int energyApplyCount = default(int);
  
    }

    [Serializable, ProtoContract(Name=@"PBMailItem")]
    [XmlType(TypeName="PBMailItem")]
    public  class PBMailItem
    {
        
        /// <summary>
        /// Both members use ZigZag, and a value of 0 is not written, so a zero count and an absent
        /// count arrive alike.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"item_ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("item_ID")]
        public int item_ID = default(int);
        [ProtoMember(2, IsRequired = false, Name=@"item_count", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(default(int))]
        [XmlAttribute("item_count")]
        public int item_count = default(int);
  
    }

    [Serializable, ProtoContract(Name=@"MailIDData")]
    [XmlType(TypeName="MailIDData")]
    public  class MailIDData
    {
        
        /// <summary>
        /// Without IsPacked, each id is written as its own tag-1 varint entry, so three ids cost
        /// three tags, and an empty list writes nothing. In XML, the items appear as repeated
        /// mail_ID elements with no wrapper. The list is created up front, so protobuf-net adds to
        /// it when reading and callers need no null check.
        /// </summary>
        [ProtoMember(1, Name=@"mail_ID", DataFormat = DataFormat.TwosComplement)]
        [XmlElement("mail_ID", Order=1)]
        public List<long> mail_ID = new List<long>();
  
    }

    [Serializable, ProtoContract(Name=@"SSMailMessageRequest")]
    [XmlType(TypeName="SSMailMessageRequest")]
    public  class SSMailMessageRequest
    {
        
        /// <summary>
        /// type is an enum varint omitted at 0, so the receiver then sees
        /// default(ESSMailOperatorType).
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(ESSMailOperatorType))]
        [XmlAttribute("type")]
        public ESSMailOperatorType type = default(ESSMailOperatorType);
        [ProtoMember(2, IsRequired = false, Name=@"user_id", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        [XmlAttribute("user_id")]
        public string user_id = "";
        [ProtoMember(3, IsRequired = false, Name=@"user_lv", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        [XmlAttribute("user_lv")]
        public int user_lv = default(int);
        /// <summary>
        /// Each string is a separate tag-4 entry. The XML Order values 4, 5 and 6 follow the
        /// protobuf tags, as XmlSerializer needs Order on all element members here.
        /// </summary>
        [ProtoMember(4, Name=@"mail_id", DataFormat = DataFormat.Default)]
        [XmlElement("mail_id", Order=4)]
        public List<string> mail_id = new List<string>();
        /// <summary>
        /// A single optional nested message, written only when non-null, unlike the list of
        /// PBMailData in SSMailMessageResponse.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name=@"mail_data", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        [XmlElement("mail_data", Order=5)]
        public PBMailData mail_data = null;
        /// <summary>
        /// Like mail_id, this list starts empty, is never null after construction, and writes
        /// nothing when it has no items.
        /// </summary>
        [ProtoMember(6, Name=@"uid", DataFormat = DataFormat.Default)]
        [XmlElement("uid", Order=6)]
        public List<string> uid = new List<string>();
  
    }

    [Serializable, ProtoContract(Name=@"SSMailMessageResponse")]
    [XmlType(TypeName="SSMailMessageResponse")]
    public  class SSMailMessageResponse
    {
        
        /// <summary>
        /// error uses TwosComplement, so 0 is omitted and a negative code costs ten bytes; a
        /// receiver reads an absent error as 0.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"error", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        [XmlAttribute("error")]
        public int error = default(int);
        /// <summary>
        /// Each PBMailData is written as its own length-prefixed entry under tag 2. Null items
        /// cannot be carried, and an empty list produces no bytes for this tag.
        /// </summary>
        [ProtoMember(2, Name=@"mail_data", DataFormat = DataFormat.Default)]
        [XmlElement("mail_data", Order=2)]
        public List<PBMailData> mail_data = new List<PBMailData>();
  
    }

}
