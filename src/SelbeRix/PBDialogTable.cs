/*
 * Describes dialog scripts: a PBDialogFragment has an id, the actors taking part and a list of
 * PBDialogStep entries. The tagged fields come from protobuf-net or XML data, while the m_ fields
 * on PBActionCharacter and PBDialogStep have no ProtoMember and are not read from the wire. They
 * keep their initializers after decoding until something assigns them, so until then GetCharIcon
 * returns null and HasOptions returns false. GetSpineAnimationName builds an animation name from
 * the step's anim_type and its facing flag.
 */
using ProtoBuf;
using System.Collections.Generic;

using System.Xml.Serialization;
namespace SelbeRix
{
    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBDialogFragment")]
        [XmlTypeAttribute(TypeName = "PBDialogFragment")]
        public class PBDialogFragment
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dialog_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("dialog_id")]
            public int dialog_id = default(int);

            [global::ProtoBuf.ProtoMember(2, Name=@"actors", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("actors", Order = 2)]
            public List<PBActionCharacter> actors = new List<PBActionCharacter>();
            [global::ProtoBuf.ProtoMember(3, Name=@"steps", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("steps", Order = 3)]
            public List<PBDialogStep> steps = new List<PBDialogStep>();
        }
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBActionCharacter")]
        [XmlTypeAttribute(TypeName = "PBActionCharacter")]
        public class PBActionCharacter
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"char_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("char_id")]
            public int char_id = default(int);

            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"location", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(EDialogLocation.Loc_None)]
            [XmlAttribute("location")]
            
            public EDialogLocation location = EDialogLocation.Loc_None;
            /// <summary>
            /// background takes tag 4; an empty string is left out when writing, and a missing one
            /// reads as empty.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"background", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("background")]
            
            public string background = "";
        
            /// <summary>
            /// m_CharNode has no ProtoMember, so decoding leaves it null until it is assigned.
            /// </summary>
            public TaskLogic.CharacterNode m_CharNode = null;

            /// <summary>
            /// Returns null while m_CharNode is unset; otherwise it returns whatever the node's own
            /// GetCharIcon returns.
            /// </summary>
            public UnityEngine.Texture GetCharIcon()
            {
                if (null == m_CharNode)
                {
                    return null;
                }
                return m_CharNode.GetCharIcon();
            }
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBDialogStep")]
        [XmlTypeAttribute(TypeName = "PBDialogStep")]
        public class PBDialogStep
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pos_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("pos_index")]
            public int pos_index = default(int);

            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"anim_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(ETalkAnim.Anim_None)]
            [XmlAttribute("anim_type")]
            
            public ETalkAnim anim_type = ETalkAnim.Anim_None;
            [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"box_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("box_index")]
            
            public int box_index = default(int);
            [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"option_group", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("option_group")]
            
            public int option_group = default(int);
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"words", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("words")]
            
            public string words = "";

            [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"box_style", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("box_style")]
            
            public string box_style = "";

            /// <summary>
            /// auto_next is the only optional field here that defaults to true, so only false is
            /// written and a record without the field reads back as true.
            /// </summary>
            [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"auto_next", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(true)]
            [XmlAttribute("auto_next")]
            
            public bool auto_next = true;
            /// <summary>
            /// tip_task_id holds the task ids from the data; m_TipTasks below is a separate runtime
            /// list that this class does not fill from it.
            /// </summary>
            [global::ProtoBuf.ProtoMember(7, Name=@"tip_task_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("tip_task_id", Order = 7)]
            public List<int> tip_task_id = new List<int>();
        
            /// <summary>
            /// FormerlySerializedAs makes Unity's serializer load data stored under the key
            /// m_OptionNode into this string; the class also declares a separate m_OptionNode field
            /// of another type.
            /// </summary>
            [UnityEngine.Serialization.FormerlySerializedAs("m_OptionNode")]        
            public string m_StepSubNode;

            public UnityEngine.Sprite m_DialogBox;                

            public bool m_FaceToPlayer = false;

            
            public string m_ExprAnimName;
            public int m_ExprIndex;

            
            public TaskLogic.CharacterNode m_AnimChar;
            public string m_AnimName;

            
            public int m_MoveWayPoint;
            public int m_TurnAroundPoint;

            
            public TaskLogic.OptionSelectNode m_OptionNode;

            
            public string m_CustomShowName;
            public int m_ShowBox;
            public int m_ShowKey;
            public int m_OpenChest;

            /// <summary>
            /// Both runtime lists start empty, not null, so callers can loop over them before
            /// anything is added.
            /// </summary>
            public List<TaskLogic.TaskNode> m_TipTasks = new List<TaskLogic.TaskNode>();

            public List<ExtendActorData> m_ExtendActors = new List<ExtendActorData>();

            /// <summary>
            /// True only once m_OptionNode has been assigned; a freshly decoded step returns false.
            /// </summary>
            public bool HasOptions()
            {
                return null != m_OptionNode;
            }

            /// <summary>
            /// Builds "&lt;anim&gt;_&lt;side&gt;". anim is the second '_'-separated part of
            /// anim_type's name, or Neutral when forceNeutral is set or the name has no '_', as
            /// when an undefined enum value prints as a number. side is Player when m_FaceToPlayer
            /// is true, flipped by opposite, and Character otherwise. Example: Anim_None splits
            /// into [Anim, None], so with m_FaceToPlayer false and opposite true the result is
            /// "None_Player". If the name has more underscores, only the second part is used.
            /// </summary>
            public string GetSpineAnimationName(bool forceNeutral = false, bool opposite = false)
            {
                string[] tempNames = anim_type.ToString().Split('_');
                string animName = (forceNeutral || tempNames.Length < 2) ? "Neutral" : tempNames[1];
                bool bUsePlayer = opposite ? !m_FaceToPlayer : m_FaceToPlayer;
                string preparingName = bUsePlayer ? "Player" : "Character";
                return string.Format("{0}_{1}", animName, preparingName);
            }
        }
    }
}
