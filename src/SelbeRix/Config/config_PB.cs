/*
 * Declares data contracts for a map manifest, map caches, chunks, grids and layers, status steps,
 * public areas and triggers, rewards, roads and character start-up configs. protobuf-net reads and
 * writes every type by numeric tag. XmlSerializer reads and writes them with scalars as attributes
 * and with nested objects and lists as ordered child elements. The types hold only fields, and the
 * nesting carries the data: PBGameData holds a PBMapManifest of PBGridElementData cells, while
 * PBMapCache holds a PBMap split into PBMapChunk entries whose PBMapGrid cells stack
 * PBMapGridLayer records. A scalar equal to its DefaultValue is not written, so on read an absent
 * field keeps its initial value. Every list field starts as an empty, non-null list and writes
 * nothing while empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

using valueType = System.Byte;
using size_t = System.UInt64;

namespace SelbeRix.Config
{
	/// <summary>
	/// Holds map-wide layout: column and row counts, two float measures and a flat list of cell
	/// records. Nothing in the class ties the length of gridDatas to gridCol times gridRow, so a 10
	/// by 8 manifest can deserialize with any number of cells.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapManifest")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapManifest")]
	public class PBMapManifest : object
	{
		/// <summary>
		/// TwosComplement writes a plain varint. With tag 1, the value 12 costs two bytes (key 8,
		/// then 12). Any negative value costs eleven bytes, because the sign extends it to ten
		/// varint bytes. Zero equals the DefaultValue and is not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="gridCol", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("gridCol")]
		public int gridCol;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="gridRow", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("gridRow")]
		public int gridRow;

		/// <summary>
		/// FixedSize stores the float as four little-endian bytes after key byte 29, which is (3
		/// &lt;&lt; 3) | 5. Every non-zero value therefore costs five bytes, while 0.0 matches the
		/// DefaultValue and is skipped.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="gridDiagonal", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("gridDiagonal")]
		public float gridDiagonal;

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="gridSide", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("gridSide")]
		public float gridSide;

		/// <summary>
		/// Each cell is a length-prefixed nested message under tag 5. Reading into an existing
		/// instance appends to whatever the list already holds, because protobuf-net adds to an
		/// existing list rather than replacing it. In XML each cell is its own sibling gridDatas
		/// element with no wrapping element.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name="gridDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("gridDatas", Order = 5)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBGridElementData> gridDatas = new System.Collections.Generic.List<global::SelbeRix.Config.PBGridElementData>();
	}

	/// <summary>
	/// The only member is tag 2. This class does not derive from ProtoBuf.Extensible, so on read
	/// protobuf-net drops any incoming field with another tag.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBGameData")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBGameData")]
	public class PBGameData : object
	{
		/// <summary>
		/// Null by default and omitted when null. Reading a message that lacks tag 2 leaves mapData
		/// null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="mapData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("mapData", Order = 2)]
		public global::SelbeRix.Config.PBMapManifest mapData;
	}

	/// <summary>
	/// Pairs a quest id string with an ordered list of step strings. Both are plain strings, and
	/// nothing here checks what they refer to.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBQuestAreaData")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBQuestAreaData")]
	public class PBQuestAreaData : object
	{
		/// <summary>
		/// Starts as string.Empty, which equals its DefaultValue. An empty id is therefore written
		/// by neither serializer and reads back as empty rather than null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="questId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("questId")]
		public string questId = string.Empty;

		/// <summary>
		/// Each string is written as its own tag-2 entry in list order, so the index of each step
		/// survives a round trip in either format.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="steps", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("steps", Order = 2)]
		public System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string>();
	}

	/// <summary>
	/// Pairs a reward kind with an amount; it is the element type of PBPublicAreaConfig.rewards.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBReward")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBReward")]
	public class PBReward : object
	{
		/// <summary>
		/// The enum is written as a varint of its underlying number. A value equal to
		/// ERT_Currency_Coin is skipped, so on read the field keeps its initial value, the enum's
		/// zero. The value therefore round-trips only where ERT_Currency_Coin is that zero.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(global::SelbeRix.Config.ERewardType.ERT_Currency_Coin)]
		[global::System.Xml.Serialization.XmlAttribute("type")]
		public global::SelbeRix.Config.ERewardType type;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("num")]
		public int num;
	}

	/// <summary>
	/// A trigger record of five ints plus two id lists. The lists refer to other triggers and areas
	/// by int id only, and nothing in this class resolves them.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBPublicTrigger")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBPublicTrigger")]
	public class PBPublicTrigger : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("id")]
		public int id;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="buildingId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("buildingId")]
		public int buildingId;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="milestone", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("milestone")]
		public int milestone;

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="focusId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("focusId")]
		public int focusId;

		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="scaleValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("scaleValue")]
		public int scaleValue;

		/// <summary>
		/// These ints are not packed because IsPacked is not set. Each id therefore gets its own
		/// key byte 48, which is (6 &lt;&lt; 3) | 0, so the list [4, 9] encodes as 48 4 48 9, four
		/// bytes in all.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, Name="unlockTriggerIds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.Xml.Serialization.XmlElement("unlockTriggerIds", Order = 6)]
		public System.Collections.Generic.List<int> unlockTriggerIds = new System.Collections.Generic.List<int>();

		/// <summary>
		/// Uses tag 7 and XML Order 7, one after unlockTriggerIds. In XML, all unlockTriggerIds
		/// elements therefore come before all unlockAreaIds elements.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, Name="unlockAreaIds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.Xml.Serialization.XmlElement("unlockAreaIds", Order = 7)]
		public System.Collections.Generic.List<int> unlockAreaIds = new System.Collections.Generic.List<int>();
	}

	/// <summary>
	/// Fields are declared out of tag order (1, 4, 8, 2, 3, 5, 6, 7). protobuf-net matches by tag,
	/// so moving a declaration does not affect reading, but changing a tag number leaves stored
	/// data unread.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBPublicAreaConfig")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBPublicAreaConfig")]
	public class PBPublicAreaConfig : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("id")]
		public int id;

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="focusPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("focusPoint")]
		public int focusPoint;

		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="finishBTId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("finishBTId")]
		public int finishBTId;

		/// <summary>
		/// Tag 2, though declared after tag 8. An empty icon equals the DefaultValue and is omitted
		/// from both formats, as is an empty name.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("icon")]
		public string icon = string.Empty;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("name")]
		public string name = string.Empty;

		/// <summary>
		/// Unpacked int ids under tag 5, encoded one key per element like the trigger lists in
		/// PBPublicTrigger.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name="initialTrigger", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.Xml.Serialization.XmlElement("initialTrigger", Order = 5)]
		public System.Collections.Generic.List<int> initialTrigger = new System.Collections.Generic.List<int>();

		[global::ProtoBuf.ProtoMember(6, Name="unlockAreaIds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.Xml.Serialization.XmlElement("unlockAreaIds", Order = 6)]
		public System.Collections.Generic.List<int> unlockAreaIds = new System.Collections.Generic.List<int>();

		/// <summary>
		/// Each PBReward is a length-prefixed nested message under key byte 58, which is (7
		/// &lt;&lt; 3) | 2. A reward whose type equals ERT_Currency_Coin and whose num is zero has
		/// an empty body, so it encodes as the two bytes 58 0 but still reads back as one list
		/// entry.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, Name="rewards", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("rewards", Order = 7)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBReward> rewards = new System.Collections.Generic.List<global::SelbeRix.Config.PBReward>();
	}

	/// <summary>
	/// Stores one map snapshot with a timestamp string. The map is tag 2 and the timestamp tag 1.
	/// In XML the timestamp is an attribute and the map is a child element.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapCache")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapCache")]
	public class PBMapCache : object
	{
		/// <summary>
		/// Null unless set; a cache read without tag 2 leaves it null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="map", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("map", Order = 2)]
		public global::SelbeRix.Config.PBMap map;

		/// <summary>
		/// A free-form string; nothing here parses or compares it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="timestamp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("timestamp")]
		public string timestamp = string.Empty;
	}

	/// <summary>
	/// Holds a full map: dimensions, a chunk size, two float measures, an int counter, two
	/// identifying strings and the chunk list. Tags run from 1 to 9. Declaration starts at tag 2,
	/// puts map_id (1) and map_timestamp (9) after id_counter (7), and ends with chunks (8).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMap")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMap")]
	public class PBMap : object
	{
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="col", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("col")]
		public int col;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="row", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("row")]
		public int row;

		/// <summary>
		/// The class holds no check linking col, row and chunk_size to the number or placement of
		/// entries in chunks.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="chunk_size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("chunk_size")]
		public int chunk_size;

		/// <summary>
		/// diagonal and grid_size are FixedSize floats written as four bytes each after key bytes
		/// 45 and 53. A zero value is omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="diagonal", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("diagonal")]
		public float diagonal;

		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="grid_size", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("grid_size")]
		public float grid_size;

		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="id_counter", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("id_counter")]
		public int id_counter;

		/// <summary>
		/// Tag 1, though declared after tag 7. Its XML attribute keeps the spelling map_id whatever
		/// the C# field is called.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="map_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("map_id")]
		public string map_id = string.Empty;

		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="map_timestamp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("map_timestamp")]
		public string map_timestamp = string.Empty;

		/// <summary>
		/// Chunks serialize as nested messages under tag 8 in list order. It is the only child
		/// element of PBMap, because every other member is an attribute.
		/// </summary>
		[global::ProtoBuf.ProtoMember(8, Name="chunks", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("chunks", Order = 8)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBMapChunk> chunks = new System.Collections.Generic.List<global::SelbeRix.Config.PBMapChunk>();
	}

	/// <summary>
	/// A named status with a list of grid indexes and an ordered list of steps. Each step carries
	/// whole PBMapGrid records rather than indexes.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapStatus")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapStatus")]
	public class PBMapStatus : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="status_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("status_id")]
		public string status_id = string.Empty;

		/// <summary>
		/// Unpacked ints under tag 2, each costing key byte 16 plus its varint. Duplicates and
		/// order are kept exactly as written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="grid_idxes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.Xml.Serialization.XmlElement("grid_idxes", Order = 2)]
		public System.Collections.Generic.List<int> grid_idxes = new System.Collections.Generic.List<int>();

		[global::ProtoBuf.ProtoMember(3, Name="steps", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("steps", Order = 3)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBMapStatusStep> steps = new System.Collections.Generic.List<global::SelbeRix.Config.PBMapStatusStep>();
	}

	/// <summary>
	/// One step, made of an index plus full grid records. step_idx is a separate field, so its
	/// value and the step's position in PBMapStatus.steps agree only if the writer keeps them so.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapStatusStep")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapStatusStep")]
	public class PBMapStatusStep : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="step_idx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("step_idx")]
		public int step_idx;

		[global::ProtoBuf.ProtoMember(2, Name="grids", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("grids", Order = 2)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBMapGrid> grids = new System.Collections.Generic.List<global::SelbeRix.Config.PBMapGrid>();
	}

	/// <summary>
	/// Wraps one PBMapGrid with an extra flag. PBMapStatusStep.grids holds PBMapGrid directly, not
	/// this wrapper.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapStatusGrid")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapStatusGrid")]
	public class PBMapStatusGrid : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="grid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("grid", Order = 1)]
		public global::SelbeRix.Config.PBMapGrid grid;

		/// <summary>
		/// False is skipped in both formats. Only true is written, as key byte 16 followed by 1.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="justNave", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
		[global::System.Xml.Serialization.XmlAttribute("justNave")]
		public bool justNave;
	}

	/// <summary>
	/// A chunk anchored at start_col and start_row, with its own list of grid records. The grid_idx
	/// values inside are not checked against the chunk's position.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapChunk")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapChunk")]
	public class PBMapChunk : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="chunk_idx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("chunk_idx")]
		public int chunk_idx;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="start_col", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("start_col")]
		public int start_col;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="start_row", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("start_row")]
		public int start_row;

		[global::ProtoBuf.ProtoMember(4, Name="grids", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("grids", Order = 4)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBMapGrid> grids = new System.Collections.Generic.List<global::SelbeRix.Config.PBMapGrid>();
	}

	/// <summary>
	/// One cell: its index, two flags and a stack of layers. The class holds no rule linking
	/// available and justAvailableFlag.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapGrid")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapGrid")]
	public class PBMapGrid : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="grid_idx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("grid_idx")]
		public int grid_idx;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="available", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
		[global::System.Xml.Serialization.XmlAttribute("available")]
		public bool available;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="justAvailableFlag", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
		[global::System.Xml.Serialization.XmlAttribute("justAvailableFlag")]
		public bool justAvailableFlag;

		/// <summary>
		/// Layer order in the list is preserved in both formats. Each entry also carries its own
		/// layer enum, so list position and layer kind are independent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, Name="layers", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("layers", Order = 4)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBMapGridLayer> layers = new System.Collections.Generic.List<global::SelbeRix.Config.PBMapGridLayer>();
	}

	/// <summary>
	/// Describes one layer entry on a grid cell: an id, a layer slot, a bind type, a three-part
	/// offset, sorting and grouping ints, an interaction point and an asset path. Tags 1 to 10 are
	/// all in use, so a new member needs tag 11 or higher to avoid reading old data into the wrong
	/// field.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBMapGridLayer")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBMapGridLayer")]
	public class PBMapGridLayer : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("id")]
		public int id;

		/// <summary>
		/// Written as a varint. A value equal to ML_FirstTile is omitted, so like PBReward.type it
		/// reads back as the enum's zero value. type follows the same rule, with MBT_Normal as the
		/// skipped value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="layer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(global::SelbeRix.Config.EMapGridLayer.ML_FirstTile)]
		[global::System.Xml.Serialization.XmlAttribute("layer")]
		public global::SelbeRix.Config.EMapGridLayer layer;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(global::SelbeRix.Config.EMapGridLayerBindType.MBT_Normal)]
		[global::System.Xml.Serialization.XmlAttribute("type")]
		public global::SelbeRix.Config.EMapGridLayerBindType type;

		/// <summary>
		/// offset_x, offset_y and offset_z are FixedSize floats under tags 5, 6 and 7. An offset of
		/// (0, 0.5, 0) writes only offset_y, five bytes beginning with key 53.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="offset_x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("offset_x")]
		public float offset_x;

		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="offset_y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("offset_y")]
		public float offset_y;

		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="offset_z", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
		[global::System.Xml.Serialization.XmlAttribute("offset_z")]
		public float offset_z;

		/// <summary>
		/// A signed int. Negative values are accepted but cost eleven bytes each under
		/// TwosComplement.
		/// </summary>
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="sorting_layer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("sorting_layer")]
		public int sorting_layer;

		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="group_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("group_index")]
		public int group_index;

		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="interaction_point", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("interaction_point")]
		public int interaction_point;

		/// <summary>
		/// Tag 4, though declared last. The empty string is the default and is not written, so a
		/// layer with no asset path reads back with string.Empty.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="asset_path", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("asset_path")]
		public string asset_path = string.Empty;
	}

	/// <summary>
	/// A road entry holding ids, a step number, an area string and a default name. The ints use
	/// tags 1, 3 and 4 and the strings tags 2 and 5, declared grouped by type rather than by tag.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBRoadConfig")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBRoadConfig")]
	public class PBRoadConfig : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("id")]
		public int id;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="step", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("step")]
		public int step;

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="roadId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("roadId")]
		public int roadId;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="area", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("area")]
		public string area = string.Empty;

		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="defaultName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
		[global::System.Xml.Serialization.XmlAttribute("defaultName")]
		public string defaultName = string.Empty;
	}

	/// <summary>
	/// Holds a camera focus id plus the characters to set up. Tag 1 here is camera_focus_id, while
	/// in PBBackInitConfig tag 1 is unlock_quest, so a message of one type cannot be read correctly
	/// as the other.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBLoginInitConfig")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLoginInitConfig")]
	public class PBLoginInitConfig : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="camera_focus_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("camera_focus_id")]
		public int camera_focus_id;

		/// <summary>
		/// PBInitCharacter entries are nested messages under tag 2. The list starts empty and is
		/// appended to on read.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="characters", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("characters", Order = 2)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBInitCharacter> characters = new System.Collections.Generic.List<global::SelbeRix.Config.PBInitCharacter>();
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBBackInitConfig")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBBackInitConfig")]
	public class PBBackInitConfig : object
	{
		/// <summary>
		/// unlock_quest, rate and camera_focus_id are plain ints. Zero is omitted and reads back as
		/// zero, so a zero value cannot be told apart from an absent one.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="unlock_quest", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("unlock_quest")]
		public int unlock_quest;

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("rate")]
		public int rate;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="camera_focus_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("camera_focus_id")]
		public int camera_focus_id;

		[global::ProtoBuf.ProtoMember(4, Name="characters", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("characters", Order = 4)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBInitCharacter> characters = new System.Collections.Generic.List<global::SelbeRix.Config.PBInitCharacter>();
	}

	/// <summary>
	/// Ties a character id to one login start-up config and any number of back start-up configs.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBInitCharacterConfig")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBInitCharacterConfig")]
	public class PBInitCharacterConfig : object
	{
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
		[global::System.Xml.Serialization.XmlAttribute("id")]
		public int id;

		/// <summary>
		/// A single nested message that is omitted when null and stays null when the message lacks
		/// tag 2.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="login_init_config", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("login_init_config", Order = 2)]
		public global::SelbeRix.Config.PBLoginInitConfig login_init_config;

		/// <summary>
		/// Repeated PBBackInitConfig entries kept in order. Unlike login_init_config, it is never
		/// null on a fresh instance, only empty.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, Name="back_init_config", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.Xml.Serialization.XmlElement("back_init_config", Order = 3)]
		public System.Collections.Generic.List<global::SelbeRix.Config.PBBackInitConfig> back_init_config = new System.Collections.Generic.List<global::SelbeRix.Config.PBBackInitConfig>();
	}
}
