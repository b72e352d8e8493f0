/*
 * Keeps a list of ints under tag 1. They are stored as separate varint entries in protobuf and as
 * repeated evt_node_state elements in XML, and an empty list writes nothing.
 */
using System;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBTaskEventRecord")]
    [XmlTypeAttribute(TypeName="PBTaskEventRecord")]
    

    public class PBTaskEventRecord {
        [global::ProtoBuf.ProtoMember(1, Name = @"evt_node_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("evt_node_state", Order = 1)]
        public global::System.Collections.Generic.List<int> evt_node_state = new global::System.Collections.Generic.List<int>();

    }
}
