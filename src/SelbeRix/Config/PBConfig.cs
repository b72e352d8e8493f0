/*
 * Defines the data records for one board cell and the records nested in it. Each record can be
 * read and written by protobuf-net, which matches members by their numeric ProtoMember tag, and by
 * XmlSerializer, which matches them by attribute and element name. A PBCell owns a list of
 * PBCellLayer entries. Each layer owns PBLayerSide entries and may hold one PBGroupInfo. Birth,
 * init and drop points are PBBirthPattern records, each owning a list of PBChipInfo. Both
 * serializers leave out any member equal to its DefaultValue, and when that member is missing on
 * reading, the field initializer or the type default supplies the same value again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;  // DefaultValueAttribute 
using ProtoBuf;

namespace SelbeRix.Config
{
    /// <summary>
    /// One cell's setup. The tag number is what identifies a member on the wire. Renaming a field
    /// or its Name keeps old protobuf data readable, but changing a number sends old data to
    /// another member or drops it. Tags here run 1 to 7, 10 to 12 and 17 to 20 and are declared out
    /// of numeric order. protobuf-net writes members by tag number, so the order of declaration
    /// does not change the bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBCell")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBCell")]
    [global::System.Serializable]
    public class PBCell
    {
        /// <summary>
        /// Both serializers call this parameterless constructor before filling members. The field
        /// initializers below therefore decide what a member holds when the input does not mention
        /// it.
        /// </summary>
        public PBCell() {}
        
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"is_active", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttribute("is_active")]
        public bool is_active;

        /// <summary>
        /// There is no initializer and the DefaultValue is the type's default. A cell read without
        /// tag 2 keeps that default, and a cell holding it does not write tag 2 at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"pos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBCellPos))]
        [System.Xml.Serialization.XmlElement(ElementName = @"pos", Order = 2)]
        public PBCellPos pos;

        /// <summary>
        /// Starts as an empty list, so it is non-null after construction. protobuf-net adds the
        /// layers it reads to this list, and an empty list writes nothing. In XML each layer
        /// becomes its own cell_layer element directly under the cell, with no wrapper element.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"cell_layer", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("cell_layer", Order = 3)]
        public global::System.Collections.Generic.List<PBCellLayer> cell_layer = new global::System.Collections.Generic.List<PBCellLayer>();
  
        /// <summary>
        /// A uint with TwosComplement is written as a plain varint. For example, 0 is skipped
        /// because it equals the DefaultValue, 5 takes one byte after the tag, and 300 takes two.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"init_chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("init_chip_id")]
        public uint init_chip_id;

        /// <summary>
        /// The initializer and the DefaultValue must stay equal. Side_Bottom is never written, and
        /// a reader that finds no tag 5 keeps the initializer's Side_Bottom. If only the
        /// initializer changed to another side, a cell saved as Side_Bottom would write nothing and
        /// then load as that other side.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"gravity_side", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(ESide.Side_Bottom)]
        [System.Xml.Serialization.XmlAttribute("gravity_side")]
        public ESide gravity_side = ESide.Side_Bottom;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"teleporter", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBCellPos))]
        [System.Xml.Serialization.XmlElement(ElementName = @"teleporter", Order = 6)]
        public PBCellPos teleporter;

        /// <summary>
        /// A false value equals the DefaultValue and is left out, so only cells where this flag is
        /// true add bytes. The same holds for right_wall, bottom_wall and collection_point.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"teleport_des_point", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttributeAttribute("teleport_des_point")]
        public bool teleport_des_point;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"right_wall", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttributeAttribute("right_wall")]
        public bool right_wall;

        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"bottom_wall", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttributeAttribute("bottom_wall")]
        public bool bottom_wall;

        /// <summary>
        /// A single optional pattern under tag 12. With no initializer, it keeps the type default
        /// when absent from the input, and a member at that default is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"birth_point", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBBirthPattern))]
        [System.Xml.Serialization.XmlElement(ElementName = @"birth_point", Order = 12)]
        public PBBirthPattern birth_point;

        /// <summary>
        /// Tag 19 is declared before tags 18 and 17. The XML Order values copy the tag numbers, so
        /// XmlSerializer emits the elements as pos, cell_layer, teleporter, birth_point,
        /// drop_point, init_point, BeltTranslatePos, which is not the declaration order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"init_point", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBBirthPattern))]
        [System.Xml.Serialization.XmlElement(ElementName = @"init_point", Order = 19)]
        public PBBirthPattern init_point;

        /// <summary>
        /// Unlike birth_point and init_point, this is a list of patterns and has no DefaultValue.
        /// An empty list writes nothing, and each pattern read from the input is appended in its
        /// original order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(18, Name=@"drop_point", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("drop_point", Order = 18)]
        public global::System.Collections.Generic.List<PBBirthPattern> drop_point = new global::System.Collections.Generic.List<PBBirthPattern>();
  
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"collection_point", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttributeAttribute("collection_point")]
        public bool collection_point;

        /// <summary>
        /// Both its protobuf Name and its XML element name are BeltTranslatePos, unlike the
        /// snake_case names around it. Changing the element name would break existing XML but not
        /// protobuf data, which uses only tag 20.
        /// </summary>
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"BeltTranslatePos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBCellPos))]
        [System.Xml.Serialization.XmlElement(ElementName = @"BeltTranslatePos", Order = 20)]
        public PBCellPos BeltTranslatePos;
    }
    /// <summary>
    /// One layer inside a cell. It uses tags 1, 2, 3, 5, 8 and 9, and group_info (tag 8) is
    /// declared after havedoor (tag 9).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBCellLayer")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBCellLayer")]
    [global::System.Serializable]
    public class PBCellLayer
    {
        public PBCellLayer() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("chip_id")]
        public uint chip_id;

        /// <summary>
        /// A signed int with TwosComplement. A negative grade is written as a ten-byte varint; for
        /// example, -1 takes ten bytes where ZigZag would take one. A grade of 0 is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"block_grade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("block_grade")]
        public int block_grade;

        /// <summary>
        /// Each PBLayerSide is written as its own sub-message, and in XML each becomes a separate
        /// sides element in list order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"sides", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("sides", Order = 3)]
        public global::System.Collections.Generic.List<PBLayerSide> sides = new global::System.Collections.Generic.List<PBLayerSide>();
  
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"birth_pattern_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("birth_pattern_id")]
        public uint birth_pattern_id;

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"havedoor", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttributeAttribute("havedoor")]
        public bool havedoor;

        /// <summary>
        /// PBGroupInfo is a class and there is no initializer, so this member is null for a new
        /// layer or for one read without tag 8. A null value writes nothing, so code reading group,
        /// index or count has to check for null first.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"group_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBGroupInfo))]
        [System.Xml.Serialization.XmlElement(ElementName = @"group_info", Order = 8)]
        public PBGroupInfo group_info;
    }

    /// <summary>
    /// Each side in the list is still written as an empty sub-message even when grade is -1 and
    /// nothing inside it is written. The number of sides in a layer therefore survives a round
    /// trip.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBLayerSide")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLayerSide")]
    [global::System.Serializable]
    public class PBLayerSide
    {
        public PBLayerSide() {}

        /// <summary>
        /// -1 is both the initializer and the DefaultValue, so an unset grade writes nothing and
        /// reads back as -1 rather than 0. Any other negative grade costs ten bytes under
        /// TwosComplement.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"grade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue((int)-1)]
        [System.Xml.Serialization.XmlAttributeAttribute("grade")]
        public int grade = (int)-1;
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBGroupInfo")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBGroupInfo")]
    [global::System.Serializable]
    public class PBGroupInfo
    {
        public PBGroupInfo() {}

        /// <summary>
        /// group and index both use -1 as the value that is left out. A group of 0 differs from
        /// that default and is written (tag plus one byte), while -1 is not written and is restored
        /// by the initializer. count instead uses 0 as its omitted value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"group", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue((int)-1)]
        [System.Xml.Serialization.XmlAttributeAttribute("group")]
        public int group = (int)-1;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue((int)-1)]
        [System.Xml.Serialization.XmlAttributeAttribute("index")]
        public int index = (int)-1;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public int count;
    }

    /// <summary>
    /// This record type serves birth_point, init_point and each drop_point entry of a cell.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBBirthPattern")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBBirthPattern")]
    [global::System.Serializable]
    public class PBBirthPattern
    {
        public PBBirthPattern() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pattern_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("pattern_id")]
        public uint pattern_id;

        /// <summary>
        /// default(EChipType) is the enum's zero value. A pattern whose type is that value writes
        /// no tag 2 and reads back as zero.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"pattern_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(EChipType))]
        [System.Xml.Serialization.XmlAttributeAttribute("pattern_type")]
        public EChipType pattern_type;

        /// <summary>
        /// Chips are kept in list order and appended as they are read. An empty list writes
        /// nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name=@"chips", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("chips", Order = 4)]
        public global::System.Collections.Generic.List<PBChipInfo> chips = new global::System.Collections.Generic.List<PBChipInfo>();
  
        /// <summary>
        /// -1 is both the initializer and the DefaultValue, so an unset link costs no bytes and
        /// still reads back as -1 instead of 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"link", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue((int)-1)]
        [System.Xml.Serialization.XmlAttributeAttribute("link")]
        public int link = (int)-1;
    }

    /// <summary>
    /// All three members are uints that default to 0. A chip entry whose members are all zero
    /// writes an empty sub-message, but it still counts as one item of the chips list.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PBChipInfo")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBChipInfo")]
    [global::System.Serializable]
    public class PBChipInfo
    {
        public PBChipInfo() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("chip_id")]
        public uint chip_id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"grade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("grade")]
        public uint grade;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"weight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("weight")]
        public uint weight;
    }
}
