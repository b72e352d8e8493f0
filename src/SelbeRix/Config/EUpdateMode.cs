/*
 * Defines four values, 0 to 3, shared by protobuf-net and XmlSerializer through matching ProtoEnum
 * and XmlEnum names.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"EUpdateMode")]
    [XmlType(TypeName = "EUpdateMode")]
    public enum EUpdateMode
    {
        
        /// <summary>
        /// UPM_None is 0, the value default(EUpdateMode) gives, so an unassigned field reads as
        /// UPM_None.
        /// </summary>
        [XmlEnum("UPM_None")]
        [ProtoEnum(Name = @"UPM_None", Value = 0)]
        UPM_None = 0,
        
        [XmlEnum("UPM_Force")]
        [ProtoEnum(Name = @"UPM_Force", Value = 1)]
        UPM_Force = 1,
        
        [XmlEnum("UPM_Prompt")]
        [ProtoEnum(Name = @"UPM_Prompt", Value = 2)]
        UPM_Prompt = 2,
        
        [XmlEnum("UPM_Hide")]
        [ProtoEnum(Name = @"UPM_Hide", Value = 3)]
        UPM_Hide = 3
    }
}
