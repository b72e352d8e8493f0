/*
 * Declares two enums that protobuf-net and XmlSerializer both read: EChipType for the kind of a
 * chip and ESpecialType for particular chip ids. Each member carries its wire number in ProtoEnum
 * and its data name in XmlEnum. For every member, the C# value equals the ProtoEnum value and both
 * names equal the member name.
 */
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// Kind of a chip; ChipFactory builds the chip class from it. Data names it by XmlEnum name.
  /// </summary>
  [ProtoContract(Name="EChipType")]
  [XmlType(TypeName = "EChipType")]
  public enum EChipType
  {
    /// <summary>
    /// Zero is the initializer and default of every chip_type field, so a record that leaves
    /// chip_type out reads as CT_None.
    /// </summary>
    [ProtoEnum(Name = "CT_None", Value = 0)]
    [XmlEnum("CT_None")]
    CT_None = 0,
    /// <summary>
    /// Values must stay fixed once data exists. Protobuf data holds the number and XML data holds
    /// the XmlEnum name, so renumbering breaks the first and renaming an XmlEnum breaks the second.
    /// </summary>
    [ProtoEnum(Name = "CT_Color", Value = 1)]
    [XmlEnum("CT_Color")]
    CT_Color = 1,
    /// <summary>
    /// Text in XML data that matches no XmlEnum name here makes XmlSerializer fail the read.
    /// </summary>
    [ProtoEnum(Name = "CT_Bonus", Value = 2)]
    [XmlEnum("CT_Bonus")]
    CT_Bonus = 2,
    [ProtoEnum(Name = "CT_Block", Value = 3)]
    [XmlEnum("CT_Block")]
    CT_Block = 3,
    [ProtoEnum(Name = "CT_Wall", Value = 4)]
    [XmlEnum("CT_Wall")]
    CT_Wall = 4,
    [ProtoEnum(Name = "CT_Jelly", Value = 5)]
    [XmlEnum("CT_Jelly")]
    CT_Jelly = 5,
    [ProtoEnum(Name = "CT_Foam", Value = 6)]
    [XmlEnum("CT_Foam")]
    CT_Foam = 6,
    [ProtoEnum(Name = "CT_Leaves", Value = 7)]
    [XmlEnum("CT_Leaves")]
    CT_Leaves = 7,
    [ProtoEnum(Name = "CT_Soil", Value = 8)]
    [XmlEnum("CT_Soil")]
    CT_Soil = 8,
    [ProtoEnum(Name = "CT_Gnomes", Value = 9)]
    [XmlEnum("CT_Gnomes")]
    CT_Gnomes = 9,
    [ProtoEnum(Name = "CT_Henhouse", Value = 10)]
    [XmlEnum("CT_Henhouse")]
    CT_Henhouse = 10,
    [ProtoEnum(Name = "CT_Mailbox", Value = 11)]
    [XmlEnum("CT_Mailbox")]
    CT_Mailbox = 11,
    [ProtoEnum(Name = "CT_Carpet", Value = 12)]
    [XmlEnum("CT_Carpet")]
    CT_Carpet = 12,
    [ProtoEnum(Name = "CT_RedCarpet", Value = 13)]
    [XmlEnum("CT_RedCarpet")]
    CT_RedCarpet = 13,
    [ProtoEnum(Name = "CT_RedCarpetPath", Value = 14)]
    [XmlEnum("CT_RedCarpetPath")]
    CT_RedCarpetPath = 14,
    [ProtoEnum(Name = "CT_RedCarpetEnd", Value = 15)]
    [XmlEnum("CT_RedCarpetEnd")]
    CT_RedCarpetEnd = 15,
    [ProtoEnum(Name = "CT_ConveyorBelt", Value = 16)]
    [XmlEnum("CT_ConveyorBelt")]
    CT_ConveyorBelt = 16,
    [ProtoEnum(Name = "CT_ConveyorBeltLink", Value = 17)]
    [XmlEnum("CT_ConveyorBeltLink")]
    CT_ConveyorBeltLink = 17,
    [ProtoEnum(Name = "CT_Portal", Value = 18)]
    [XmlEnum("CT_Portal")]
    CT_Portal = 18,
    [ProtoEnum(Name = "CT_PortalIn", Value = 19)]
    [XmlEnum("CT_PortalIn")]
    CT_PortalIn = 19,
    [ProtoEnum(Name = "CT_PortalOut", Value = 20)]
    [XmlEnum("CT_PortalOut")]
    CT_PortalOut = 20,
    [ProtoEnum(Name = "CT_Recycle", Value = 21)]
    [XmlEnum("CT_Recycle")]
    CT_Recycle = 21,
    [ProtoEnum(Name = "CT_Case1x2", Value = 22)]
    [XmlEnum("CT_Case1x2")]
    CT_Case1x2 = 22,
    [ProtoEnum(Name = "CT_Case2x1", Value = 23)]
    [XmlEnum("CT_Case2x1")]
    CT_Case2x1 = 23,
    [ProtoEnum(Name = "CT_Case2x2", Value = 24)]
    [XmlEnum("CT_Case2x2")]
    CT_Case2x2 = 24,
    [ProtoEnum(Name = "CT_Collection", Value = 25)]
    [XmlEnum("CT_Collection")]
    CT_Collection = 25,
    [ProtoEnum(Name = "CT_CollectionEntry", Value = 26)]
    [XmlEnum("CT_CollectionEntry")]
    CT_CollectionEntry = 26,
    [ProtoEnum(Name = "CT_BirthPoint", Value = 27)]
    [XmlEnum("CT_BirthPoint")]
    CT_BirthPoint = 27,
    [ProtoEnum(Name = "CT_BirthPointLoop", Value = 28)]
    [XmlEnum("CT_BirthPointLoop")]
    CT_BirthPointLoop = 28,
    [ProtoEnum(Name = "CT_BirthPointWeight", Value = 29)]
    [XmlEnum("CT_BirthPointWeight")]
    CT_BirthPointWeight = 29,
    [ProtoEnum(Name = "CT_InitGroup", Value = 30)]
    [XmlEnum("CT_InitGroup")]
    CT_InitGroup = 30,
    [ProtoEnum(Name = "CT_InitRandom", Value = 31)]
    [XmlEnum("CT_InitRandom")]
    CT_InitRandom = 31,
    [ProtoEnum(Name = "CT_Gravity", Value = 32)]
    [XmlEnum("CT_Gravity")]
    CT_Gravity = 32,
    [ProtoEnum(Name = "CT_Area", Value = 33)]
    [XmlEnum("CT_Area")]
    CT_Area = 33,
    [ProtoEnum(Name = "CT_Background", Value = 34)]
    [XmlEnum("CT_Background")]
    CT_Background = 34,
    [ProtoEnum(Name = "CT_NoBoosters", Value = 35)]
    [XmlEnum("CT_NoBoosters")]
    CT_NoBoosters = 35,
    [ProtoEnum(Name = "CT_NoMatch", Value = 36)]
    [XmlEnum("CT_NoMatch")]
    CT_NoMatch = 36,
    [ProtoEnum(Name = "CT_NoReshuffle", Value = 37)]
    [XmlEnum("CT_NoReshuffle")]
    CT_NoReshuffle = 37,
    /// <summary>
    /// This is the highest value, so a new kind takes the next number, 39, with matching ProtoEnum
    /// and XmlEnum entries.
    /// </summary>
    [ProtoEnum(Name = "CT_TargetOnly", Value = 38)]
    [XmlEnum("CT_TargetOnly")]
    CT_TargetOnly = 38,
  }

  /// <summary>
  /// Chip ids of the two wall chips that ChipFactory tells apart: pipes and the vine.
  /// </summary>
  [ProtoContract(Name="ESpecialType")]
  [XmlType(TypeName = "ESpecialType")]
  public enum ESpecialType
  {
    /// <summary>
    /// The values are sparse chip ids rather than a count. The 28 here has no link to
    /// CT_BirthPointLoop = 28, since the two enums are separate types.
    /// </summary>
    [ProtoEnum(Name = "ST_PipeWall", Value = 28)]
    [XmlEnum("ST_PipeWall")]
    ST_PipeWall = 28,
    /// <summary>
    /// Any other chip id cast to ESpecialType gives an unnamed value rather than an error, because
    /// C# allows casting any number to an enum.
    /// </summary>
    [ProtoEnum(Name = "ST_TreeWall", Value = 65)]
    [XmlEnum("ST_TreeWall")]
    ST_TreeWall = 65,
  }
}
