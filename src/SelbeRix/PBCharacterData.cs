/*
 * Defines a character's saved data and two nested entry types: the character's id, state and
 * unlock date; a list of PBCharacterPivotalData entries, each pairing a pivotal id with a reward;
 * and PBCharacterUnlockData entries, each holding a character id, an unlock flag and a quest id.
 * contain_character_id and contain_character are independent lists with their own tags, and
 * nothing here keeps them in step. All three classes use protobuf-net tags and XML attributes, and
 * their collections are repeated child elements in their XML Order.
 */
using ProtoBuf;
using System.Collections.Generic;

using System.Xml.Serialization;
namespace SelbeRix
{
    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCharacterData")]
        [XmlTypeAttribute(TypeName = "PBCharacterData")]
        public class PBCharacterData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"character_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("character_id")]

            public int character_id = default(int);

            /// <summary>
            /// CS_Busy is the default in both the attribute and the initializer, so a busy
            /// character has no state field on the wire and a record without one loads as busy.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"character_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(ECharacterState.CS_Busy)]
            [XmlAttribute("character_state")]

            public ECharacterState character_state = ECharacterState.CS_Busy;

            /// <summary>
            /// unlock_date is only a string here and is never parsed; an empty value is left out
            /// when writing, and a missing one reads as empty.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"unlock_date", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("unlock_date")]

            public string unlock_date = "";

            [global::ProtoBuf.ProtoMember(4, Name=@"pivotal_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("pivotal_datas", Order = 4)]
            public List<PBCharacterPivotalData> pivotal_datas = new List<PBCharacterPivotalData>();

            [global::ProtoBuf.ProtoMember(5, Name=@"contain_character_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("contain_character_id", Order = 5)]
            public List<int> contain_character_id = new List<int>();

            [global::ProtoBuf.ProtoMember(6, Name=@"contain_character", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("contain_character", Order = 6)]
            public List<PBCharacterUnlockData> contain_character = new List<PBCharacterUnlockData>();
        }

        /// <summary>
        /// Entry type for pivotal_datas; both fields default to zero, so a zero pivotal_id or
        /// reward is not written and decodes as zero.
        /// </summary>
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCharacterPivotalData")]
        [XmlTypeAttribute(TypeName = "PBCharacterPivotalData")]
        public class PBCharacterPivotalData {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pivotal_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("pivotal_id")]

            public int pivotal_id = default(int);

            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"reward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("reward")]
            
            public int reward = default(int);
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCharacterUnlockData")]
        [XmlTypeAttribute(TypeName = "PBCharacterUnlockData")]

        public class PBCharacterUnlockData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"character_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
             [XmlAttribute("character_id")]
            public int character_id = default(int);

            /// <summary>
            /// unlock defaults to false, so only true is stored; since unlock_quest_id also
            /// defaults to zero, an entry holding only a character_id encodes just that id.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"unlock", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(default(bool))]
            [XmlAttribute("unlock")]
            
            public bool unlock = default(bool);
            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"unlock_quest_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("unlock_quest_id")]

            public int unlock_quest_id = default(int);
        }
    }
}
