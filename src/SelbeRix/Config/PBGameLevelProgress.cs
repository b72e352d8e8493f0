/*
 * Stores a single ELevelState for a level. Level_None is both the initializer and the declared
 * default, so a record in that state serializes to an empty protobuf message and reads back as
 * Level_None.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBGameLevelProgress")]
	[System.Xml.Serialization.XmlType(TypeName="PBGameLevelProgress")]
	public class PBGameLevelProgress
	{
        	
		public PBGameLevelProgress() {}
		
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="level_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(ELevelState.Level_None)]
		[System.Xml.Serialization.XmlAttribute("level_state")]
		public ELevelState level_state = ELevelState.Level_None;
	}
	
}
