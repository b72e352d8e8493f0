using System;
using ProtoBuf;

namespace SelbeRix.Config
{
    [Serializable]
    [ProtoContract (Name = @"ExtendActorData")]
    [System.Xml.Serialization.XmlType(TypeName = @"ExtendActorData")]
    public class ExtendActorData
    {   
        public int m_PosIndex = default(int);

        public string m_ExprAnimName;
    }
}
