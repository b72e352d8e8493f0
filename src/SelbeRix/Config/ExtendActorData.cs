/*
 * Protobuf and XML contract for one actor entry: a position index and an expression animation
 * name, with fixed protobuf field numbers 1 and 2.
 */
using System;
using ProtoBuf;

namespace SelbeRix.Config
{
    [Serializable]
    [ProtoContract (Name = @"ExtendActorData")]
    [System.Xml.Serialization.XmlType(TypeName = @"ExtendActorData")]
    public class ExtendActorData
    {   
        [ProtoMember(1, Name = @"m_PosIndex")]
        public int m_PosIndex = default(int);

        [ProtoMember(2, Name = @"m_ExprAnimName")]
        public string m_ExprAnimName;
    }
}
