/*
 * Defines the tutorial configuration messages, each readable as protobuf through protobuf-net and
 * as XML through the attributes on every public field. PBTutorialSteps is the outermost type here:
 * it holds an optional PBTutorialDialog plus lists of PBTutorialArrows, PBTutorialKiteFly and
 * PBTutorialCells, so a step is read or written as one nested tree. Each field carries a protobuf
 * tag, an encoding, a default and an XML name, and those, not the C# field names, identify the
 * stored data. Scalars map to XML attributes, while the nested dialog and the lists map to child
 * elements.
 */
using ProtoBuf;

namespace SelbeRix.Config
{
    /// <summary>
    /// Dialog settings for a step: timing, a texture, text at integer x/y with a width, and avatar
    /// scale, offset, side and anchor. Tags 5, 6, 8 and 9 are free here; every existing tag must
    /// keep its number and type or saved data will misread.
    /// </summary>
    [ProtoContract(Name = @"PBTutorialDialog")]
    [System.Serializable, System.Xml.Serialization.XmlType(TypeName = "PBTutorialDialog")]
    public class PBTutorialDialog
    {
        /// <summary>
        /// Floats are written as 4 fixed bytes; changing DataFormat changes the wire bytes and
        /// breaks existing data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"duration", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("duration")]
        public float duration;

        /// <summary>
        /// Tag 18 although declared second; protobuf-net matches by tag, so moving the field is
        /// harmless but renumbering it is not.
        /// </summary>
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name = @"delay", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("delay")]
        public float delay;

        /// <summary>
        /// Initialized to string.Empty to agree with DefaultValue(""): both serializers skip a
        /// member equal to its DefaultValue, and on reading an absent member keeps the
        /// constructor's value, so an empty texture round-trips as "" rather than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"texture", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttribute("texture")]
        public string texture = string.Empty;

        /// <summary>
        /// TwosComplement writes ints as plain varints: small non-negative values take one or two
        /// bytes, while a negative one such as x = -1 takes ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("x")]
        public int x;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("y")]
        public int y;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttribute("text")]
        public string text = string.Empty;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"text_width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("text_width")]
        public int text_width;

        /// <summary>
        /// False equals the DefaultValue and is never written; only true appears in the data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"small_arrow", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        [System.Xml.Serialization.XmlAttribute("small_arrow")]
        public bool small_arrow;

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"avatar", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttribute("avatar")]
        public string avatar = string.Empty;

        /// <summary>
        /// No initializer and DefaultValue 0, so an avatar_scale absent from the data reads back as
        /// 0f.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"avatar_scale", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("avatar_scale")]
        public float avatar_scale;

        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"avatar_x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("avatar_x")]
        public int avatar_x;

        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"avatar_y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("avatar_y")]
        public int avatar_y;

        /// <summary>
        /// The field has no initializer, so it starts at the enum's zero value; because TP_Left is
        /// skipped on write, it reads back as TP_Left only if TP_Left is that zero value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"avatar_pos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ETutorialAvatarPos.TP_Left)]
        [System.Xml.Serialization.XmlAttribute("avatar_pos")]
        public ETutorialAvatarPos avatar_pos;

        /// <summary>
        /// Same rule as avatar_pos: TA_CenterMiddle is omitted on write and restored only as the
        /// enum's zero value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name = @"anchor_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ETutorialAnchorType.TA_CenterMiddle)]
        [System.Xml.Serialization.XmlAttribute("anchor_type")]
        public ETutorialAnchorType anchor_type;

    }

    /// <summary>
    /// One arrow: scale, delay, integer angle and float offsets, plus an is_point_cell flag, cell
    /// coordinates, an integer element_Obj and a ui_obj string.
    /// </summary>
    [ProtoContract(Name = @"PBTutorialArrows")]
    [System.Serializable, System.Xml.Serialization.XmlType(TypeName = "PBTutorialArrows")]
    public class PBTutorialArrows
    {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"scale", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("scale")]
        public float scale;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"delay", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("delay")]
        public float delay;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"angle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("angle")]
        public int angle;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"offset_x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("offset_x")]
        public float offset_x;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"offset_y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        [System.Xml.Serialization.XmlAttribute("offset_y")]
        public float offset_y;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"is_point_cell", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        [System.Xml.Serialization.XmlAttribute("is_point_cell")]
        public bool is_point_cell;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"cell_x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("cell_x")]
        public int cell_x;

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"cell_y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("cell_y")]
        public int cell_y;

        /// <summary>
        /// Tag 10 here and tag 9 on ui_obj reverse the declaration order; protobuf-net goes by tag
        /// and XML by attribute name, so both must stay as they are.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"element_Obj", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("element_Obj")]
        public int element_Obj;

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"ui_obj", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttribute("ui_obj")]
        public string ui_obj = string.Empty;

    }

    /// <summary>
    /// A start point and a target point as four integers; an entry with all four at 0 serializes
    /// with an empty body but still counts as a list element.
    /// </summary>
    [ProtoContract(Name = @"PBTutorialKiteFly")]
    [System.Serializable, System.Xml.Serialization.XmlType(TypeName = "PBTutorialKiteFly")]
    public class PBTutorialKiteFly
    {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"start_x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("start_x")]
        public int start_x;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"start_y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("start_y")]
        public int start_y;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"target_x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("target_x")]
        public int target_x;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"target_y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("target_y")]
        public int target_y;

    }

    /// <summary>
    /// One cell entry: integer coordinates, an animation type and a locked flag.
    /// </summary>
    [ProtoContract(Name = @"PBTutorialCells")]
    [System.Serializable, System.Xml.Serialization.XmlType(TypeName = "PBTutorialCells")]
    public class PBTutorialCells
    {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"cell_x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("cell_x")]
        public int cell_x;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"cell_y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttribute("cell_y")]
        public int cell_y;

        /// <summary>
        /// Enum default follows the avatar_pos rule: TA_Static is omitted and read back as the
        /// enum's zero value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"anim_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ETutorialAnimType.TA_Static)]
        [System.Xml.Serialization.XmlAttribute("anim_type")]
        public ETutorialAnimType anim_type;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"locked", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        [System.Xml.Serialization.XmlAttribute("locked")]
        public bool locked;

    }

    /// <summary>
    /// A step: a move count, how it finishes, an optional dialog, a bonus-tap flag, lists of
    /// arrows, kite flights and cells, and the mask transparency.
    /// </summary>
    [ProtoContract(Name = @"PBTutorialSteps")]
    [System.Serializable, System.Xml.Serialization.XmlType(TypeName = "PBTutorialSteps")]
    public class PBTutorialSteps
    {
        /// <summary>
        /// Unsigned value sent as a varint; 0 equals the default and is omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"move", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [System.Xml.Serialization.XmlAttribute("move")]
        public uint move;

        /// <summary>
        /// TS_Move is omitted on write and restored only as the enum's zero value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"finish_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ETutorialStepFinishType.TS_Move)]
        [System.Xml.Serialization.XmlAttribute("finish_type")]
        public ETutorialStepFinishType finish_type;

        /// <summary>
        /// DefaultValue(null) and no initializer, so a step without a dialog leaves it null and
        /// readers must check. Order = 3 keeps the XML element order aligned with the tag numbers.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"dialog", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        [System.Xml.Serialization.XmlElement("dialog", Order = 3)]
        public PBTutorialDialog dialog;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"tap_on_bonus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        [System.Xml.Serialization.XmlAttribute("tap_on_bonus")]
        public bool tap_on_bonus;

        /// <summary>
        /// Repeated field, so an empty list writes nothing. The list is created up front because
        /// protobuf-net adds decoded items to the existing list; XmlElement on a list writes each
        /// item as its own arrows element directly under the step, with no wrapper.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"arrows", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("arrows", Order = 5)]
        public global::System.Collections.Generic.List<PBTutorialArrows> arrows = new global::System.Collections.Generic.List<PBTutorialArrows>();

        /// <summary>
        /// Same list handling as arrows, with XML Order 6.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"kiteflys", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("kiteflys", Order = 6)]
        public global::System.Collections.Generic.List<PBTutorialKiteFly> kiteflys = new global::System.Collections.Generic.List<PBTutorialKiteFly>();

        /// <summary>
        /// Same list handling as arrows, with XML Order 7.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"cells", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("cells", Order = 7)]
        public global::System.Collections.Generic.List<PBTutorialCells> cells = new global::System.Collections.Generic.List<PBTutorialCells>();

        /// <summary>
        /// The initializer must equal the DefaultValue: a value of exactly 0.53f is not written,
        /// and on reading it returns only because the constructor set 0.53f. If the initializer
        /// were 1f, a saved 0.53f would come back as 1f.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"mask_transparent", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(0.53f)]
        [System.Xml.Serialization.XmlAttribute("mask_transparent")]
        public float mask_transparent = 0.53f;

    }
}
