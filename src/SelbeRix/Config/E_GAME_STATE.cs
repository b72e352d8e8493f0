/*
 * Defines fifteen result values for protobuf-net and XmlSerializer: 0 to 13 run without gaps, and
 * SYS_ERROR sits apart at 101. Each ProtoEnum and XmlEnum name repeats its member name. Code that
 * turns an int into this type must allow for the jump, because casting any number from 14 to 100
 * yields a value with no named member.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_GAME_STATE")]
    [XmlType(TypeName = "E_GAME_STATE")]
    public enum E_GAME_STATE
    {
        
        /// <summary>
        /// OK is 0 and so equals default(E_GAME_STATE), which means a field that is never assigned
        /// reads as OK.
        /// </summary>
        [XmlEnum("OK")]
        [ProtoEnum(Name = @"OK", Value = 0)]
        OK = 0,
        
        [XmlEnum("INVALID")]
        [ProtoEnum(Name = @"INVALID", Value = 1)]
        INVALID = 1,
        
        [XmlEnum("VERSION_OK")]
        [ProtoEnum(Name = @"VERSION_OK", Value = 2)]
        VERSION_OK = 2,
        
        [XmlEnum("VERSION_FAILED")]
        [ProtoEnum(Name = @"VERSION_FAILED", Value = 3)]
        VERSION_FAILED = 3,
        
        [XmlEnum("ACCOUNT_OK_INGAME")]
        [ProtoEnum(Name = @"ACCOUNT_OK_INGAME", Value = 4)]
        ACCOUNT_OK_INGAME = 4,
        
        [XmlEnum("ACCOUNT_FAILED")]
        [ProtoEnum(Name = @"ACCOUNT_FAILED", Value = 5)]
        ACCOUNT_FAILED = 5,
        
        [XmlEnum("ACCOUNT_OK_INCHARACTER")]
        [ProtoEnum(Name = @"ACCOUNT_OK_INCHARACTER", Value = 6)]
        ACCOUNT_OK_INCHARACTER = 6,
        
        [XmlEnum("ACCOUNT_FAILED_PLAYER")]
        [ProtoEnum(Name = @"ACCOUNT_FAILED_PLAYER", Value = 7)]
        ACCOUNT_FAILED_PLAYER = 7,
        
        [XmlEnum("CHARACTER_OK_INGAME")]
        [ProtoEnum(Name = @"CHARACTER_OK_INGAME", Value = 8)]
        CHARACTER_OK_INGAME = 8,
        
        [XmlEnum("CHARACTER_NAME_EXIST")]
        [ProtoEnum(Name = @"CHARACTER_NAME_EXIST", Value = 9)]
        CHARACTER_NAME_EXIST = 9,
        
        [XmlEnum("CHARACTER_NAME_ERROR")]
        [ProtoEnum(Name = @"CHARACTER_NAME_ERROR", Value = 10)]
        CHARACTER_NAME_ERROR = 10,
        
        [XmlEnum("SERVER_FULL")]
        [ProtoEnum(Name = @"SERVER_FULL", Value = 11)]
        SERVER_FULL = 11,
        
        [XmlEnum("ACCOUNT_ERROR")]
        [ProtoEnum(Name = @"ACCOUNT_ERROR", Value = 12)]
        ACCOUNT_ERROR = 12,
        
        [XmlEnum("LOGIN_VERIFY_SIGN_FAILED")]
        [ProtoEnum(Name = @"LOGIN_VERIFY_SIGN_FAILED", Value = 13)]
        LOGIN_VERIFY_SIGN_FAILED = 13,
        
        /// <summary>
        /// Enum.IsDefined is true for 101 but false for 14 through 100, so a range check such as
        /// value &lt;= 13 would exclude SYS_ERROR.
        /// </summary>
        [XmlEnum("SYS_ERROR")]
        [ProtoEnum(Name = @"SYS_ERROR", Value = 101)]
        SYS_ERROR = 101
    }
}
