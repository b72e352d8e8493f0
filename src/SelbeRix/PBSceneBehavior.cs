/*
 * Defines one scene behavior as an id plus two string lists, dialog ids and bubble words, for
 * protobuf-net and XML.
 */
using ProtoBuf;
using System.Collections.Generic;

using System.Xml.Serialization;
namespace SelbeRix
{
    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBSceneBehavior")]
        [XmlTypeAttribute(TypeName = "PBSceneBehavior")]
        public class PBSceneBehavior
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"behavior_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("behavior_id")]
            public int behavior_id = default(int);

            /// <summary>
            /// dialog_id entries are strings, not ints, and the two lists are independent: nothing
            /// here ties a bubble word to a dialog entry by position.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name=@"dialog_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("dialog_id", Order = 2)]
            public List<string> dialog_id = new List<string>();

            [global::ProtoBuf.ProtoMember(3, Name=@"bubble_words", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("bubble_words", Order = 3)]
            public List<string> bubble_words = new List<string>();
        }
    }
}
