/*
 * Declares protobuf and XML data contracts for chip configuration and for grid cell positions.
 * PBChipDefinition groups five lists under protobuf tags 1 to 5, each also written as repeated XML
 * elements in that order. PBCellPos is a pair of integer coordinates with component-wise addition
 * and subtraction.
 */
using System;
using System.IO;
using BinaryWriter = System.IO.BinaryWriter;
using BinaryReader = System.IO.BinaryReader;
using MemoryStream = System.IO.MemoryStream;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;
namespace SelbeRix.Config
{
  [global::ProtoBuf.ProtoContract(Name=@"PBChipDefinition")]
  [XmlType(TypeName="PBChipDefinition")]
  [global::System.Serializable]
  public class PBChipDefinition
  {
    public PBChipDefinition() {}
    
    /// <summary>
    /// Each list starts empty, so a definition built by the constructor can be filled with Add
    /// without a null check. The tag numbers, not the field names, identify each list on the
    /// protobuf wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"chips", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("chips", Order=1)]
    public global::System.Collections.Generic.List<PBChip> chips = new global::System.Collections.Generic.List<PBChip>();
  
    [global::ProtoBuf.ProtoMember(2, Name=@"properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("properties", Order=2)]
    public global::System.Collections.Generic.List<PBChipProperties> properties = new global::System.Collections.Generic.List<PBChipProperties>();
  
    [global::ProtoBuf.ProtoMember(3, Name=@"show_layers", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("show_layers", Order=3)]
    public global::System.Collections.Generic.List<PBChipShowLayer> show_layers = new global::System.Collections.Generic.List<PBChipShowLayer>();
  
    [global::ProtoBuf.ProtoMember(4, Name=@"destroy_prioritys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("destroy_prioritys", Order=4)]
    public global::System.Collections.Generic.List<PBChipDestroyPriority> destroy_prioritys = new global::System.Collections.Generic.List<PBChipDestroyPriority>();
  
    [global::ProtoBuf.ProtoMember(5, Name=@"collects", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("collects", Order=5)]
    public global::System.Collections.Generic.List<PBChipCollect> collects = new global::System.Collections.Generic.List<PBChipCollect>();
  
  }

  [global::ProtoBuf.ProtoContract(Name=@"PBCellPos")]
  [XmlType(TypeName="PBCellPos")]
  [global::System.Serializable]
  public class PBCellPos
  {
    public PBCellPos() {}
    
    /// <summary>
    /// With TwosComplement encoding, a negative coordinate takes the full ten-byte varint. Because
    /// the declared default is zero, protobuf-net leaves a zero coordinate out of the stream
    /// entirely.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("x")]
    public int x = default(int);

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("y")]
    public int y = default(int);

    /// <summary>
    /// Both operators return a new PBCellPos and leave their operands unchanged. For example, (3,5)
    /// minus (1,2) gives (2,3), and adding (1,2) back restores (3,5). A null operand throws when
    /// its fields are read.
    /// </summary>
    public static PBCellPos operator -(PBCellPos p1, PBCellPos p2)
    {
        return new PBCellPos { x = p1.x - p2.x, y = p1.y - p2.y };
    }

    public static PBCellPos operator +(PBCellPos p1, PBCellPos p2)
    {
        return new PBCellPos { x = p1.x + p2.x, y = p1.y + p2.y };
    }
  }
}
