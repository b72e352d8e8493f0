/*
 * Places one map element by an element id, a float x/y/z offset, a sorting layer, an asset path
 * and a select tag. Both protobuf-net and XmlSerializer read it. Fields at 0 or "" are left out
 * when written and keep their initial values when read.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBMapElementData")]
    [XmlTypeAttribute(TypeName="PBMapElementData")]
    

    public class PBMapElementData {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"element_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("element_id")]
        public int element_id;

        /// <summary>
        /// FixedSize writes each float as four raw bytes under its tag. 0F equals the DefaultValue
        /// and is skipped, so an element with no offset writes none of the three offset fields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"offset_x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(0F)]
        [XmlAttribute("offset_x")]
        public float offset_x;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"offset_y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(0F)]
        [XmlAttribute("offset_y")]
        public float offset_y;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"offset_z", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(0F)]
        [XmlAttribute("offset_z")]
        public float offset_z;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"sortingLayer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("sortingLayer")]
        public int sortingLayer;

        /// <summary>
        /// On the wire this is tag 2, between element_id and the offsets, even though it is
        /// declared near the end.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"assetsPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("assetsPath")]
        public string assetsPath = string.Empty;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"selectTag", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("selectTag")]
        public string selectTag = string.Empty;
    }
}
