/*
 * Describes scripted level tutorials. A PBLevelTutorial owns an ordered list of PBTutorialStep
 * records. Each step can point to a text, an arrow and a chip cell, all placed with PBCellPos.
 * Every class is read and written through protobuf-net tags and XmlSerializer names. Members equal
 * to their DefaultValue are left out, and the initializers or type defaults restore them on
 * reading. Nothing here checks a step's move_no against its position in the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;  // DefaultValueAttribute 
using ProtoBuf;

namespace SelbeRix.Config
{
    [global::ProtoBuf.ProtoContract(Name=@"PBLevelTutorial")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLevelTutorial")]
    [global::System.Serializable]
    public class PBLevelTutorial
    {
        public PBLevelTutorial() {}

        /// <summary>
        /// A tutorial_id of 0 equals the DefaultValue and is not written. It reads back as 0, so an
        /// id of 0 looks the same as no id at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"tutorial_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttributeAttribute("tutorial_id")]
        public uint tutorial_id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"tutorial_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("tutorial_name")]
        public string tutorial_name = "";

        /// <summary>
        /// Despite its name, this is a single bool under tag 3, not a protobuf repeated field.
        /// false is left out and true is written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"repeated", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)false)]
        [System.Xml.Serialization.XmlAttributeAttribute("repeated")]
        public bool repeated;

        /// <summary>
        /// Steps keep their list order through both serializers, and in XML each step is a sibling
        /// steps element with no wrapper.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name=@"steps", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("steps", Order = 4)]
        public global::System.Collections.Generic.List<PBTutorialStep> steps = new global::System.Collections.Generic.List<PBTutorialStep>();
  
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBTutorialStep")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBTutorialStep")]
    [global::System.Serializable]
    public class PBTutorialStep
    {
        public PBTutorialStep() {}

        /// <summary>
        /// move_no is written as a TwosComplement varint. 0 is left out, and a negative value would
        /// take ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"move_no", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("move_no")]
        public int move_no;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"step_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("step_name")]
        public string step_name = "";

        /// <summary>
        /// default(EChipAction) is the enum's zero value, so a step whose finish_action is that
        /// value writes no tag 3 and reads back as zero.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"finish_action", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(EChipAction))]
        [System.Xml.Serialization.XmlAttributeAttribute("finish_action")]
        public EChipAction finish_action;

        /// <summary>
        /// text, arrow and chip_cell are classes with no initializer. Each one is null when missing
        /// from the input, and a null one is not written, so code using a step has to check each
        /// for null before reading it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBTutorialText))]
        [System.Xml.Serialization.XmlElement(ElementName = @"text", Order = 4)]
        public PBTutorialText text;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"arrow", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBTutorialArrow))]
        [System.Xml.Serialization.XmlElement(ElementName = @"arrow", Order = 5)]
        public PBTutorialArrow arrow;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"chip_cell", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBTutorialCell))]
        [System.Xml.Serialization.XmlElement(ElementName = @"chip_cell", Order = 6)]
        public PBTutorialCell chip_cell;
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBTutorialText")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBTutorialText")]
    [global::System.Serializable]
    public class PBTutorialText
    {
        public PBTutorialText() {}

        /// <summary>
        /// pos has tag 2 and text_id has tag 1, though they are declared in the reverse order.
        /// protobuf-net writes text_id first. In XML, text_id is an attribute and pos is the only
        /// child element.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"pos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBCellPos))]
        [System.Xml.Serialization.XmlElement(ElementName = @"pos", Order = 2)]
        public PBCellPos pos;

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"text_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("text_id")]
        public string text_id = "";
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBTutorialArrow")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBTutorialArrow")]
    [global::System.Serializable]
    public class PBTutorialArrow
    {
        public PBTutorialArrow() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBCellPos))]
        [System.Xml.Serialization.XmlElement(ElementName = @"pos", Order = 1)]
        public PBCellPos pos;

        /// <summary>
        /// angle holds an ESide rather than a number. Side_None is both its initializer and its
        /// DefaultValue, so an arrow with no direction writes no tag 2 and reads back as Side_None.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"angle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(ESide.Side_None)]
        [System.Xml.Serialization.XmlAttributeAttribute("angle")]
        public ESide angle = ESide.Side_None;
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBTutorialCell")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBTutorialCell")]
    [global::System.Serializable]
    public class PBTutorialCell
    {
        public PBTutorialCell() {}
		
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(PBCellPos))]
        [System.Xml.Serialization.XmlElement(ElementName = @"pos", Order = 1)]
        public PBCellPos pos;

        /// <summary>
        /// Unlike every other bool in these records, locked defaults to true. true is left out of
        /// the output and restored by the initializer, while false is written. A reader that
        /// assumed false whenever tag 2 is missing would get the opposite of the saved value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"locked", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue((bool)true)]
        [System.Xml.Serialization.XmlAttributeAttribute("locked")]
        public bool locked = true;

        /// <summary>
        /// Side_None is both the initializer and the DefaultValue, so a cell without a hint side
        /// writes no tag 3 and reads back as Side_None.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"hint_side", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(ESide.Side_None)]
        [System.Xml.Serialization.XmlAttributeAttribute("hint_side")]
        public ESide hint_side = ESide.Side_None;
    }
}
