/*
 * Defines six named values, 0 to 5. protobuf-net writes each one as the number in its ProtoEnum
 * attribute, and XmlSerializer writes it as the XmlEnum string. Changing either one breaks reading
 * data already saved in that format.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"ETutorialAnimType")]
    [XmlType(TypeName = "ETutorialAnimType")]
    public enum ETutorialAnimType
    {
        
        /// <summary>
        /// Value 0 is also what default(ETutorialAnimType) yields.
        /// </summary>
        [XmlEnum("TA_Static")]
        [ProtoEnum(Name = @"TA_Static", Value = 0)]
        TA_Static = 0,
        
        [XmlEnum("TA_Left")]
        [ProtoEnum(Name = @"TA_Left", Value = 1)]
        TA_Left = 1,
        
        [XmlEnum("TA_Right")]
        [ProtoEnum(Name = @"TA_Right", Value = 2)]
        TA_Right = 2,
        
        [XmlEnum("TA_Up")]
        [ProtoEnum(Name = @"TA_Up", Value = 3)]
        TA_Up = 3,
        
        [XmlEnum("TA_Down")]
        [ProtoEnum(Name = @"TA_Down", Value = 4)]
        TA_Down = 4,
        
        [XmlEnum("TA_Rot")]
        [ProtoEnum(Name = @"TA_Rot", Value = 5)]
        TA_Rot = 5
    }
}
