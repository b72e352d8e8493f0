/*
 * Holds a list of PBBirthPattern entries tagged with one EChipType. protobuf-net writes it by tag
 * number and XmlSerializer by the XML names. Each field's initializer matches its DefaultValue
 * attribute, so an unset field reads back as that initializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBBirthPatternGroup")]
	[System.Xml.Serialization.XmlType(TypeName="PBBirthPatternGroup")]
	public class PBBirthPatternGroup
	{
		
		public PBBirthPatternGroup() {}
		
		/// <summary>
		/// CT_None equals the declared default, so protobuf-net leaves it out of the output. A
		/// message without tag 1 reads back as CT_None again.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="birth_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(EChipType.CT_None)]
		[System.Xml.Serialization.XmlAttribute("birth_type")]
		public EChipType birth_type = EChipType.CT_None;
  
		/// <summary>
		/// Repeated field: each entry is written as its own tag-2 item and list order is kept. An
		/// empty list writes nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="birth_pattern", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("birth_pattern", Order = 2)]
		public List<PBBirthPattern> birth_pattern = new List<PBBirthPattern>();
	}
	
}
