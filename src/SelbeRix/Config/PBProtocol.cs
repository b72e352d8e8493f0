/*
 * Declares message classes that serialize both as protobuf-net contracts and as XmlSerializer
 * documents. They include empty markers, request and response pairs, notices, and shared records
 * such as payment, council and profile data. Each class holds only public fields. On the wire,
 * protobuf-net identifies each field by its ProtoMember number. In XML, each field takes the
 * XmlAttribute or XmlElement name. Optional scalar fields carry a DefaultValue equal to their
 * initializer, so a value left at that default is left out by both serializers and comes back from
 * the initializer when read.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using ProtoBuf;

namespace SelbeRix.Config{
	/// <summary>
	/// Has no members, so an instance serializes to zero protobuf bytes and to an XML element with
	/// no attributes or children.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMessageEmpty")]
	[XmlType(TypeName="PBMessageEmpty")]
	public class PBMessageEmpty{}
	
  /// <summary>
  /// The council create, apply and leave request and response classes below all have no fields.
  /// Their protobuf payloads are identical and empty, so only the message type used to read them
  /// tells them apart.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilCreateRequest")]
  [XmlType(TypeName="PBCouncilCreateRequest")]
  public class PBCouncilCreateRequest{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilCreateResponse")]
  [XmlType(TypeName="PBCouncilCreateResponse")]
  public class PBCouncilCreateResponse{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilApplyRequest")]
  [XmlType(TypeName="PBCouncilApplyRequest")]
  public class PBCouncilApplyRequest{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilApplyResponse")]
  [XmlType(TypeName="PBCouncilApplyResponse")]
  public class PBCouncilApplyResponse{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilLeaveRequest")]
  [XmlType(TypeName="PBCouncilLeaveRequest")]
  public class PBCouncilLeaveRequest{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilLeaveResponse")]
  [XmlType(TypeName="PBCouncilLeaveResponse")]
  public class PBCouncilLeaveResponse{}
	
  /// <summary>
  /// Carries the query that a PBM3LevelListResponse answers with a list_tree. Any field left at its
  /// default adds nothing to the encoded bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelListRequest")]
  [XmlType(TypeName="PBM3LevelListRequest")]
  public class PBM3LevelListRequest{
		/// <summary>
		/// Tag 1, a length-prefixed UTF-8 string. Because it equals its DefaultValue while unset,
		/// it is not written, and an absent tag leaves the initializer value in place when read.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"parent_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("parent_id")]
		public string parent_id = "";
		
		/// <summary>
		/// Defaults to 1, not 0, so protobuf-net skips writing depth whenever it is 1. A reader
		/// must also start depth at 1; otherwise an omitted field would come back as 0. Setting
		/// depth to 0 does get written, because 0 differs from the declared default.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"depth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue( (int)1)]
		[XmlAttribute("depth")]
		public int depth = (int)1;
		
		/// <summary>
		/// A bool goes out as a varint, and only true is written because false matches the default.
		/// An absent tag therefore always reads back as false.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"isCompleted", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		[XmlAttribute("isCompleted")]
		public bool isCompleted = default(bool);
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelListResponse")]
  [XmlType(TypeName="PBM3LevelListResponse")]
  public class PBM3LevelListResponse{
		/// <summary>
		/// A nested message at tag 1. A null reference writes nothing in protobuf, and
		/// XmlSerializer omits the list_tree child element when it is null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"list_tree", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("list_tree", Order = 1)]
		public PBLevelListDetail list_tree = null;
		
  }
	
  /// <summary>
  /// Like the other empty requests here, it sends no payload.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelIdCreateRequest")]
  [XmlType(TypeName="PBM3LevelIdCreateRequest")]
  public class PBM3LevelIdCreateRequest{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelIdCreateResponse")]
  [XmlType(TypeName="PBM3LevelIdCreateResponse")]
  public class PBM3LevelIdCreateResponse{
		/// <summary>
		/// The nested summary is written only when set; a response holding null carries an empty
		/// body.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("level_info", Order = 1)]
		public PBLevelSummary level_info = null;
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelSaveRequest")]
  [XmlType(TypeName="PBM3LevelSaveRequest")]
  public class PBM3LevelSaveRequest{
		/// <summary>
		/// Tags 1 to 3 here are independent optional fields. A request can carry any subset, and
		/// absent nested messages read back as null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("level_info", Order = 1)]
		public PBLevelSummary level_info = null;
		
		/// <summary>
		/// level_data is a nested PBLevelSetting message. It becomes an XML child element with
		/// Order 2, placed after level_info.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"level_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("level_data", Order = 2)]
		public PBLevelSetting level_data = null;
		
		/// <summary>
		/// An XML attribute, not an element, so the element Order values above do not apply to it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"parent_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("parent_id")]
		public string parent_id = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelSaveResponse")]
  [XmlType(TypeName="PBM3LevelSaveResponse")]
  public class PBM3LevelSaveResponse{
		/// <summary>
		/// Both strings default to empty and are skipped when empty. A response with neither set
		/// encodes to zero bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("level_id")]
		public string level_id = "";
		
		/// <summary>
		/// Tag 2. It is read independently of level_id, so either may be present without the other.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"old_parent_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("old_parent_id")]
		public string old_parent_id = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelLoadRequest")]
  [XmlType(TypeName="PBM3LevelLoadRequest")]
  public class PBM3LevelLoadRequest{
		/// <summary>
		/// The only request field. An unset level_id sends an empty message, indistinguishable on
		/// the wire from an explicit empty string.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("level_id")]
		public string level_id = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3LevelLoadResponse")]
  [XmlType(TypeName="PBM3LevelLoadResponse")]
  public class PBM3LevelLoadResponse{
		/// <summary>
		/// Same name as the level_data in PBM3LevelSaveRequest and also a PBLevelSetting, but it
		/// sits at tag 1 here.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("level_data", Order = 1)]
		public PBLevelSetting level_data = null;
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3UploadLanguageRequest")]
  [XmlType(TypeName="PBM3UploadLanguageRequest")]
  public class PBM3UploadLanguageRequest{
		/// <summary>
		/// A repeated field at tag 1 with no DefaultValue; each list item is written as its own
		/// tag-1 entry. An empty list writes nothing and reads back as the initialized empty list.
		/// Because there is no XmlArray, each item appears directly as a languages element, with no
		/// wrapper element.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, Name=@"languages", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[XmlElement("languages", Order = 1)]
		public List<PBLocalisedLanguage> languages = new List<PBLocalisedLanguage>();
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBM3UploadLanguageResponse")]
  [XmlType(TypeName="PBM3UploadLanguageResponse")]
  public class PBM3UploadLanguageResponse{
		/// <summary>
		/// The name matches the PBLevelSetting fields elsewhere, but here level_data is a plain
		/// string sent as an XML attribute.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("level_data")]
		public string level_data = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGUIDCreateRequest")]
  [XmlType(TypeName="PBGUIDCreateRequest")]
  public class PBGUIDCreateRequest{
		/// <summary>
		/// The request holds only type_name, which is also the first field of the response.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("type_name")]
		public string type_name = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBGUIDCreateResponse")]
  [XmlType(TypeName="PBGUIDCreateResponse")]
  public class PBGUIDCreateResponse{
		/// <summary>
		/// The response repeats type_name at the same tag 1 as the request, next to guid at tag 2.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("type_name")]
		public string type_name = "";
		
		/// <summary>
		/// Despite the name, this is a 32-bit int written as a varint, not a System.Guid. A value
		/// of 0 equals the default and is not written, so a returned 0 cannot be told apart from an
		/// absent guid.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"guid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("guid")]
		public int guid = default(int);
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBLVDeleteRequest")]
  [XmlType(TypeName="PBLVDeleteRequest")]
  public class PBLVDeleteRequest{
		/// <summary>
		/// fileId at tag 1 is the only field in both the delete request and its response.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"fileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("fileId")]
		public string fileId = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBLVDeleteResponse")]
  [XmlType(TypeName="PBLVDeleteResponse")]
  public class PBLVDeleteResponse{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"fileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("fileId")]
		public string fileId = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBTaskList")]
  [XmlType(TypeName="PBTaskList")]
  public class PBTaskList{
		/// <summary>
		/// The enum is written as its integer value in a varint. Task_None is the DefaultValue, so
		/// it is omitted, and an absent tag reads back as Task_None.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"task_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(ETaskType.Task_None)]
		[XmlAttribute("task_type")]
		public ETaskType task_type = ETaskType.Task_None;
		
		/// <summary>
		/// A repeated PBTaskRecord at tag 2. task_type is an XML attribute, so tasks is the only
		/// child element and Order 2 is its sole ordering.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name=@"tasks", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[XmlElement("tasks", Order = 2)]
		public List<PBTaskRecord> tasks = new List<PBTaskRecord>();
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBQuestListRequest")]
  [XmlType(TypeName="PBQuestListRequest")]
  public class PBQuestListRequest{
		/// <summary>
		/// Encoded the same way as task_type in PBTaskList: Task_None is left out of the bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"task_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(ETaskType.Task_None)]
		[XmlAttribute("task_type")]
		public ETaskType task_type = ETaskType.Task_None;
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBQuestListResponse")]
  [XmlType(TypeName="PBQuestListResponse")]
  public class PBQuestListResponse{
		/// <summary>
		/// milstone is a single PBTaskRecord at tag 1, kept separate from the repeated
		/// active_quests at tag 2 even though both use the same record type.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"milstone", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("milstone", Order = 1)]
		public PBTaskRecord milstone = null;
		
		/// <summary>
		/// An empty list writes no tag-2 entries; reading then keeps the initialized empty list
		/// rather than null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name=@"active_quests", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[XmlElement("active_quests", Order = 2)]
		public List<PBTaskRecord> active_quests = new List<PBTaskRecord>();
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBQuestRunRequest")]
  [XmlType(TypeName="PBQuestRunRequest")]
  public class PBQuestRunRequest{
		/// <summary>
		/// quest_id 0 is the default and is not written, so a request for quest 0 encodes to zero
		/// bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"quest_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("quest_id")]
		public int quest_id = default(int);
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBQuestRunResponse")]
  [XmlType(TypeName="PBQuestRunResponse")]
  public class PBQuestRunResponse{
		/// <summary>
		/// The response echoes quest_id at tag 1 alongside step_index at tag 2. Both are ints whose
		/// 0 values are omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"quest_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("quest_id")]
		public int quest_id = default(int);
		
		/// <summary>
		/// Negative values are legal for an int, but TwosComplement encodes them as ten-byte
		/// varints.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"step_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("step_index")]
		public int step_index = default(int);
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBNewTaskNotice")]
  [XmlType(TypeName="PBNewTaskNotice")]
  public class PBNewTaskNotice{
		/// <summary>
		/// task_id at tag 1 is independent of the nested task at tag 2. Nothing in this class keeps
		/// the two consistent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"task_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("task_id")]
		public int task_id = default(int);
		
		/// <summary>
		/// A PBTaskSheet, unlike the PBTaskRecord used by the quest list classes. It is written
		/// only when non-null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"task", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("task", Order = 2)]
		public PBTaskSheet task = null;
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBQuestRewardRequest")]
  [XmlType(TypeName="PBQuestRewardRequest")]
  public class PBQuestRewardRequest{
		/// <summary>
		/// Same layout as PBQuestRunRequest: a single int quest_id at tag 1.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"quest_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("quest_id")]
		public int quest_id = default(int);
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBQuestRewardNotice")]
  [XmlType(TypeName="PBQuestRewardNotice")]
  public class PBQuestRewardNotice{
		/// <summary>
		/// Pairs a PBTaskRecord at tag 1 with a PBPackedItem at tag 2. Either may be null, in which
		/// case it is left out.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"quest_record", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("quest_record", Order = 1)]
		public PBTaskRecord quest_record = null;
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("reward", Order = 2)]
		public PBPackedItem reward = null;
		
  }
	
  /// <summary>
  /// An empty request; the matching notice below carries the data.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBalanceRequest")]
  [XmlType(TypeName="PBBalanceRequest")]
  public class PBBalanceRequest{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBalanceNotice")]
  [XmlType(TypeName="PBBalanceNotice")]
  public class PBBalanceNotice{
		/// <summary>
		/// balance is written only when set. A notice holding null encodes to zero bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"balance", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("balance", Order = 1)]
		public PBPlayerBalance balance = null;
		
  }
	
  /// <summary>
  /// Same tags, names and defaults as the first two fields of PBM3LevelListRequest, including depth
  /// starting at 1; isCompleted is absent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBEditorLoginRequest")]
  [XmlType(TypeName="PBEditorLoginRequest")]
  public class PBEditorLoginRequest{
		/// <summary>
		/// An empty parent_id is not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"parent_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("parent_id")]
		public string parent_id = "";
		
		/// <summary>
		/// Omitted when it is 1, so readers must also default depth to 1 to recover it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"depth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue( (int)1)]
		[XmlAttribute("depth")]
		public int depth = (int)1;
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBEditorLoginResponse")]
  [XmlType(TypeName="PBEditorLoginResponse")]
  public class PBEditorLoginResponse{
		/// <summary>
		/// Mirrors PBM3LevelListResponse: one optional PBLevelListDetail at tag 1.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"list_tree", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("list_tree", Order = 1)]
		public PBLevelListDetail list_tree = null;
		
  }
	
  /// <summary>
  /// Eleven optional fields at tags 1 to 11. Every string defaults to empty and every int to 0, so
  /// a freshly built instance serializes to zero protobuf bytes and an XML element with no
  /// attributes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBPayData")]
  [XmlType(TypeName="PBPayData")]
  public class PBPayData{
		/// <summary>
		/// Every field here is a scalar, so in XML all eleven appear as attributes of one element.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("uid")]
		public string uid = "";
		
		/// <summary>
		/// own_pay_id is also the field that PBPayOperatorRequest and PBPayOperatorResponse carry
		/// at tag 2.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"own_pay_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("own_pay_id")]
		public string own_pay_id = "";
		
		/// <summary>
		/// A 32-bit int: values outside the Int32 range cannot be held, and negative values encode
		/// as ten bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"generate_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("generate_time")]
		public int generate_time = default(int);
		
		/// <summary>
		/// A plain int, unlike result in PBPayOperatorResponse, which uses EPayStatusType. A status
		/// of 0 is not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("status")]
		public int status = default(int);
		
		/// <summary>
		/// recharge_id, order_id and product_id are opaque strings; this class does not check their
		/// format.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"recharge_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("recharge_id")]
		public string recharge_id = "";
		
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"order_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("order_id")]
		public string order_id = "";
		
		/// <summary>
		/// ts_time is a second int next to generate_time, with the same range limit and the same
		/// omission of 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"ts_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		[XmlAttribute("ts_time")]
		public int ts_time = default(int);
		
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"product_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("product_id")]
		public string product_id = "";
		
		/// <summary>
		/// rmoney is held as text, so the class does no parsing or numeric checking of it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"rmoney", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("rmoney")]
		public string rmoney = "";
		
		/// <summary>
		/// currency is free text with an empty default, and it is written only when non-empty.
		/// </summary>
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"currency", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("currency")]
		public string currency = "";
		
		/// <summary>
		/// test_mode is a string rather than a bool, so any text is accepted and only an empty
		/// value is omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"test_mode", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("test_mode")]
		public string test_mode = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBPayOperatorRequest")]
  [XmlType(TypeName="PBPayOperatorRequest")]
  public class PBPayOperatorRequest{
		/// <summary>
		/// The enum goes out as its integer varint; POT_None is the default and is skipped.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(EPayOperatorType.POT_None)]
		[XmlAttribute("type")]
		public EPayOperatorType type = EPayOperatorType.POT_None;
		
		/// <summary>
		/// own_pay_id at tag 2 and product_id at tag 3 are both optional. They are sent only when
		/// non-empty.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"own_pay_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("own_pay_id")]
		public string own_pay_id = "";
		
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"product_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("product_id")]
		public string product_id = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBPayOperatorResponse")]
  [XmlType(TypeName="PBPayOperatorResponse")]
  public class PBPayOperatorResponse{
		/// <summary>
		/// result defaults to PST_None, so a response left at that value encodes only own_pay_id,
		/// or nothing at all if that is empty too.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(EPayStatusType.PST_None)]
		[XmlAttribute("result")]
		public EPayStatusType result = EPayStatusType.PST_None;
		
		/// <summary>
		/// Tag 2, also echoed from the request's tag 2.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"own_pay_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("own_pay_id")]
		public string own_pay_id = "";
		
  }
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBServerPlayerProfile")]
  [XmlType(TypeName="PBServerPlayerProfile")]
  public class PBServerPlayerProfile{
		/// <summary>
		/// PBPlayerCouncilData has no fields. A non-null council_data is therefore written as tag 1
		/// with a zero-length body and reads back as a non-null object, whereas null writes
		/// nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"council_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("council_data", Order = 1)]
		public PBPlayerCouncilData council_data = null;
		
  }
	
  /// <summary>
  /// Empty, so it adds only its tag and a zero length when nested in PBServerPlayerProfile.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBPlayerCouncilData")]
  [XmlType(TypeName="PBPlayerCouncilData")]
  public class PBPlayerCouncilData{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilData")]
  [XmlType(TypeName="PBCouncilData")]
  public class PBCouncilData{
		/// <summary>
		/// council_name is the only field; an empty name makes the whole message zero bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"council_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		[XmlAttribute("council_name")]
		public string council_name = "";
		
  }
	
  /// <summary>
  /// PBCouncilDetail and PBCouncilSummary have no fields and encode as empty messages.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilDetail")]
  [XmlType(TypeName="PBCouncilDetail")]
  public class PBCouncilDetail{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBCouncilSummary")]
  [XmlType(TypeName="PBCouncilSummary")]
  public class PBCouncilSummary{}
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBEditorProfile")]
  [XmlType(TypeName="PBEditorProfile")]
  public class PBEditorProfile{
		/// <summary>
		/// The tags used here are 1, 3 and 4, and the XML Order values match them. Changing a tag
		/// number changes which bytes each field is read from.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"account", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("account", Order = 1)]
		public PBUserAccount account = null;
		
		/// <summary>
		/// recent_levels and my_levels share the PBLevelListDetail type but sit at separate tags,
		/// so each is read into its own field.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"recent_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("recent_levels", Order = 3)]
		public PBLevelListDetail recent_levels = null;
		
		/// <summary>
		/// Tag 4, the last field; like the others, a null value is omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"my_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		[XmlElement("my_levels", Order = 4)]
		public PBLevelListDetail my_levels = null;
		
  }
	
}
