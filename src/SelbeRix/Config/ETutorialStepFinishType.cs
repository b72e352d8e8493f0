/*
 * Defines three values, 0 to 2, each with the same name for protobuf-net and XmlSerializer.
 * protobuf-net stores the ProtoEnum number, so those numbers must stay fixed.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"ETutorialStepFinishType")]
    [XmlType(TypeName = "ETutorialStepFinishType")]
    public enum ETutorialStepFinishType
    {
        
        [XmlEnum("TS_Move")]
        [ProtoEnum(Name = @"TS_Move", Value = 0)]
        TS_Move = 0,
        
        [XmlEnum("TS_Click")]
        [ProtoEnum(Name = @"TS_Click", Value = 1)]
        TS_Click = 1,
        
        [XmlEnum("TS_Event")]
        [ProtoEnum(Name = @"TS_Event", Value = 2)]
        TS_Event = 2
    }
}
