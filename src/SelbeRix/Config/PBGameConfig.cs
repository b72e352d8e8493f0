/*
 * Carries the life settings as one flat record that protobuf-net reads and writes by field numbers
 * 1 to 4 and XmlSerializer as attributes of a PBGameConfig element. Each value is an unsigned
 * varint that starts at 0, so a field absent from the input stays 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// game_config: lives cap, seconds per regained life, and the coin price of buy_lives_once lives.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBGameConfig")]
  [XmlType(TypeName="PBGameConfig")]
  [global::System.Serializable]
  public class PBGameConfig
  {
    public PBGameConfig() {}

    /// <summary>
    /// With DefaultValue 0, protobuf-net skips writing a 0 here, and a reader that finds no field 1
    /// keeps the 0 the initializer set, so both sides agree.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"max_lives", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("max_lives")]
    public uint max_lives = default(uint);

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"lives_cd_seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("lives_cd_seconds")]
    public uint lives_cd_seconds = default(uint);

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"buy_lives_cost", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("buy_lives_cost")]
    public uint buy_lives_cost = default(uint);

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"buy_lives_once", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("buy_lives_once")]
    public uint buy_lives_once = default(uint);
  }
}
