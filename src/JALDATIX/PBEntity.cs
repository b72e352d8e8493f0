/*
 * Defines protobuf-net message classes that describe an entity and its look as a tree.
 * PBEntityInfo holds identity, position, motion and state, and points to PBCharFeature and
 * PBCharAccessory, which in turn point to the hair, face, fashion, wings, pet and mount messages.
 * Each property is bound to a fixed field tag, so the tags define the wire layout, not member
 * order or names. On write, scalars equal to their DefaultValue and null sub-messages are left
 * out; on read, absent fields keep their field initializers. Every class also has an extension
 * slot where protobuf-net keeps fields it does not recognize.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace JALDATIX
{
    /// <summary>
    /// 实体数据
    /// </summary>
    [ProtoContract(Name = @"PBEntityInfo")]
    [System.Serializable]
    public class PBEntityInfo : IExtensible
    {
        /// <summary>
        /// 实体ID
        /// </summary>
        private uint _entity_id;
        /// <summary>
        /// Tag 1 is written as a plain varint. Because IsRequired is false and the default is 0, an
        /// id of 0 is not written at all, so a receiver cannot tell 0 apart from a missing id.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"entity_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint entity_id
        {
            get { return _entity_id; }
            set { _entity_id = value; }
        }
        /// <summary>
        /// 实体Type
        /// </summary>
        private EEntityType _entity_type;
        /// <summary>
        /// The enum goes out at tag 2 as its integer value in a varint. ET_None is the default and
        /// is omitted on write, and a message without tag 2 reads back as ET_None.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"entity_type", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(EEntityType.ET_None)]
        public EEntityType entity_type
        {
            get { return _entity_type; }
            set { _entity_type = value; }
        }
        /// <summary>
        /// 填表ID
        /// </summary>
        private uint _sheet_id;
        /// <summary>
        /// Tag 3 is separate from entity_id at tag 1. Both are uint varints, so a value such as 300
        /// takes two bytes after the tag, while any value under 128 takes one.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"sheet_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint sheet_id
        {
            get { return _sheet_id; }
            set { _sheet_id = value; }
        }
        /// <summary>
        /// 实体位置
        /// </summary>
        private PBPosition _position = default(PBPosition);
        /// <summary>
        /// Nested message at tag 4, written with a length prefix. A null position is skipped on
        /// write, and after reading a message with no tag 4 the property stays null, so callers
        /// must check it before use.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"position", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBPosition position
        {
            get { return _position; }
            set { _position = value; }
        }
        /// <summary>
        /// 实体朝角度
        /// </summary>
        private float _angle;
        /// <summary>
        /// FixedSize makes any non-zero angle take exactly four bytes after its tag, whatever its
        /// size; 0.0 equals the default and is not written.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"angle", DataFormat = DataFormat.FixedSize)]
        [System.ComponentModel.DefaultValue(default(float))]
        public float angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        /// <summary>
        /// 当前速度(m/s)
        /// </summary>
        private float _speed;
        /// <summary>
        /// Uses the same fixed 32-bit float encoding as angle, at tag 6. The property has no range
        /// check, so negative or non-finite values are stored and sent as given.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"speed", DataFormat = DataFormat.FixedSize)]
        [System.ComponentModel.DefaultValue(default(float))]
        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        /// <summary>
        /// 实体状态
        /// </summary>
        private EBehaviorState _state;
        /// <summary>
        /// Behaviour-state enum at tag 7, encoded like entity_type, with State_None as the default
        /// that is omitted on write.
        /// </summary>
        [ProtoMember(7, IsRequired = false, Name = @"state", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(EBehaviorState.State_None)]
        public EBehaviorState state
        {
            get { return _state; }
            set { _state = value; }
        }
        /// <summary>
        /// 角色外观
        /// </summary>
        private PBCharFeature _feature = default(PBCharFeature);
        /// <summary>
        /// Appearance sub-message at tag 8. It is null unless a sender set it, and even when it is
        /// present its hair, face and fashions members can each be null.
        /// </summary>
        [ProtoMember(8, IsRequired = false, Name = @"feature", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBCharFeature feature
        {
            get { return _feature; }
            set { _feature = value; }
        }
        /// <summary>
        /// 角色配饰
        /// </summary>
        private PBCharAccessory _accessory = default(PBCharAccessory);
        /// <summary>
        /// Accessory sub-message at tag 9 holding wings, pet and mounts. Like feature, both it and
        /// each of its members may be null after reading.
        /// </summary>
        [ProtoMember(9, IsRequired = false, Name = @"accessory", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBCharAccessory accessory
        {
            get { return _accessory; }
            set { _accessory = value; }
        }
        /// <summary>
        /// 填充
        /// </summary>
        private uint _pad;
        /// <summary>
        /// Uint at tag 10 that nothing in this class reads or checks; it is only stored and
        /// serialized, and 0 is not written.
        /// </summary>
        [ProtoMember(10, IsRequired = false, Name = @"pad", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint pad
        {
            get { return _pad; }
            set { _pad = value; }
        }

        /// <summary>
        /// Lazily created store for fields whose tags this class does not declare. protobuf-net
        /// fills it while reading, so those fields are written back out when the object is
        /// serialized again.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// The explicit interface member keeps the store off the class's public members.
        /// Extensible.GetExtensionObject creates the holder only when createIfMissing is true;
        /// otherwise it can return null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色外观数据
    /// </summary>
    [ProtoContract(Name = @"PBCharFeature")]
    [System.Serializable]
    public class PBCharFeature : IExtensible
    {
        /// <summary>
        /// 角色发型
        /// </summary>
        private PBHair _hair = default(PBHair);
        /// <summary>
        /// Hair sub-message at tag 1 of the feature message; it is null until assigned or read.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"hair", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBHair hair
        {
            get { return _hair; }
            set { _hair = value; }
        }
        /// <summary>
        /// 角色脸型
        /// </summary>
        private PBFace _face = default(PBFace);
        /// <summary>
        /// Face at tag 2, encoded like hair. PBHair and PBFace are separate message types even
        /// though their fields line up tag for tag: id, colors, item_id, default_id.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"face", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBFace face
        {
            get { return _face; }
            set { _face = value; }
        }
        /// <summary>
        /// 服装
        /// </summary>
        private PBFashion _fashions = default(PBFashion);
        /// <summary>
        /// Holds one PBFashion instance at tag 3. Setting it replaces the previous instance rather
        /// than adding to a collection.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"fashions", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBFashion fashions
        {
            get { return _fashions; }
            set { _fashions = value; }
        }
        /// <summary>
        /// 填充
        /// </summary>
        private uint _pad;
        /// <summary>
        /// Uint at tag 4 that this class only stores and serializes; 0 is omitted like the other
        /// scalar defaults.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"pad", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint pad
        {
            get { return _pad; }
            set { _pad = value; }
        }

        /// <summary>
        /// Each message object has its own store, so a nested feature keeps its unknown fields
        /// apart from those of the entity that holds it.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色发型数据
    /// </summary>
    [ProtoContract(Name = @"PBHair")]
    [System.Serializable]
    public class PBHair : IExtensible
    {
        /// <summary>
        /// 发型ID
        /// </summary>
        private uint _hair_id;
        /// <summary>
        /// Hair id at tag 1. As with the other uint ids, 0 is the omitted default and so reads back
        /// the same as unset.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"hair_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint hair_id
        {
            get { return _hair_id; }
            set { _hair_id = value; }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        private readonly List<int> _RGB_color = new List<int>();
        /// <summary>
        /// Repeated int at tag 2 with no IsPacked option, so each element is written as its own
        /// tag-2 varint and an empty list writes nothing. A negative entry such as -1 takes ten
        /// bytes in TwosComplement form.
        /// </summary>
        [ProtoMember(2, Name = @"RGB_color", DataFormat = DataFormat.TwosComplement)]
        public List<int> RGB_color
        {
            // Getter only, over a readonly list: callers and the deserializer add into this same
            // instance, and merging data into an object that already holds colors appends to them
            // rather than replacing them.
            get { return _RGB_color; }
        }

        /// <summary>
        /// 物品ID
        /// </summary>
        private uint _item_id;
        /// <summary>
        /// Item id at tag 3, stored apart from hair_id; this class enforces no link between the
        /// two.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"item_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }
        /// <summary>
        /// 默认发型ID
        /// </summary>
        private uint _default_id;
        /// <summary>
        /// Default hair id at tag 4, independent of hair_id; this class does not fall back from one
        /// to the other.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"default_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint default_id
        {
            get { return _default_id; }
            set { _default_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色脸型数据
    /// </summary>
    [ProtoContract(Name = @"PBFace")]
    [System.Serializable]
    public class PBFace : IExtensible
    {
        /// <summary>
        /// 脸型ID
        /// </summary>
        private uint _face_id;
        /// <summary>
        /// Face id at tag 1, with the same varint encoding and zero-default rule as hair_id.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"face_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint face_id
        {
            get { return _face_id; }
            set { _face_id = value; }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        private readonly List<int> _RGB_color = new List<int>();
        /// <summary>
        /// An unpacked repeated int with the same rules as PBHair.RGB_color, but a separate list
        /// for each PBFace object.
        /// </summary>
        [ProtoMember(2, Name = @"RGB_color", DataFormat = DataFormat.TwosComplement)]
        public List<int> RGB_color
        {
            get { return _RGB_color; }
        }

        /// <summary>
        /// 装备
        /// </summary>
        private uint _item_id;
        /// <summary>
        /// Item id at tag 3, stored independently of face_id and default_id.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"item_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }
        /// <summary>
        /// 默认脸型ID
        /// </summary>
        private uint _default_id;
        [ProtoMember(4, IsRequired = false, Name = @"default_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint default_id
        {
            get { return _default_id; }
            set { _default_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 服装数据
    /// </summary>
    [ProtoContract(Name = @"PBFashion")]
    [System.Serializable]
    public class PBFashion : IExtensible
    {
        /// <summary>
        /// 服装ID
        /// </summary>
        private uint _fashion_id;
        /// <summary>
        /// Fashion id at tag 1. Here the color list sits at tag 3, not tag 2 as in hair and face,
        /// because dressed takes tag 2.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"fashion_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint fashion_id
        {
            get { return _fashion_id; }
            set { _fashion_id = value; }
        }
        /// <summary>
        /// 是否穿着服装
        /// </summary>
        private bool _dressed;
        /// <summary>
        /// Bool at tag 2, written as a one-byte varint when true. False is the default and is not
        /// written, so an absent field reads as not dressed.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"dressed", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool dressed
        {
            get { return _dressed; }
            set { _dressed = value; }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        private readonly List<int> _RGB_color = new List<int>();
        /// <summary>
        /// Repeated colors at tag 3. As with the other color lists, each entry is its own field and
        /// an empty list adds no bytes.
        /// </summary>
        [ProtoMember(3, Name = @"RGB_color", DataFormat = DataFormat.TwosComplement)]
        public List<int> RGB_color
        {
            get { return _RGB_color; }
        }

        /// <summary>
        /// 装备
        /// </summary>
        private uint _item_id;
        [ProtoMember(4, IsRequired = false, Name = @"item_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }
        /// <summary>
        /// 默认服装ID
        /// </summary>
        private uint _default_id;
        /// <summary>
        /// Default fashion id at tag 5, the last tag of this message, stored apart from fashion_id
        /// and item_id.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"default_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint default_id
        {
            get { return _default_id; }
            set { _default_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色配饰数据
    /// </summary>
    [ProtoContract(Name = @"PBCharAccessory")]
    [System.Serializable]
    public class PBCharAccessory : IExtensible
    {
        /// <summary>
        /// 翅膀
        /// </summary>
        private PBWings _wings = default(PBWings);
        /// <summary>
        /// Wings at tag 1 of the accessory message. The accessory can carry any mix of wings, pet
        /// and mounts, and each one is null when absent.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"wings", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBWings wings
        {
            get { return _wings; }
            set { _wings = value; }
        }
        /// <summary>
        /// 宠物
        /// </summary>
        private PBPet _pet = default(PBPet);
        [ProtoMember(2, IsRequired = false, Name = @"pet", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBPet pet
        {
            get { return _pet; }
            set { _pet = value; }
        }
        /// <summary>
        /// 坐骑
        /// </summary>
        private PBMounts _mounts = default(PBMounts);
        [ProtoMember(3, IsRequired = false, Name = @"mounts", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public PBMounts mounts
        {
            get { return _mounts; }
            set { _mounts = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色翅膀数据
    /// </summary>
    [ProtoContract(Name = @"PBWings")]
    [System.Serializable]
    public class PBWings : IExtensible
    {
        /// <summary>
        /// 翅膀ID
        /// </summary>
        private uint _wings_id;
        /// <summary>
        /// PBWings and PBMounts share a layout: an id at tag 1 and item_id at tag 2, both uint
        /// varints with 0 omitted.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"wings_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint wings_id
        {
            get { return _wings_id; }
            set { _wings_id = value; }
        }
        /// <summary>
        /// 物品ID
        /// </summary>
        private uint _item_id;
        [ProtoMember(2, IsRequired = false, Name = @"item_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色宠物数据
    /// </summary>
    [ProtoContract(Name = @"PBPet")]
    [System.Serializable]
    public class PBPet : IExtensible
    {
        /// <summary>
        /// 宠物类型ID
        /// </summary>
        private uint _pet_id;
        /// <summary>
        /// Pet type id at tag 1, kept apart from skin_id at tag 2; this class does not relate the
        /// two.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"pet_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint pet_id
        {
            get { return _pet_id; }
            set { _pet_id = value; }
        }
        /// <summary>
        /// 宠物皮肤外观ID
        /// </summary>
        private uint _skin_id;
        [ProtoMember(2, IsRequired = false, Name = @"skin_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint skin_id
        {
            get { return _skin_id; }
            set { _skin_id = value; }
        }
        /// <summary>
        /// 宠物名
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// String at tag 3, written as length-prefixed UTF-8. It starts as string.Empty, which
        /// equals the default and is not written, and a null assigned here is also skipped on
        /// write. A message without tag 3 therefore reads back with an empty name.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(@"")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 物品
        /// </summary>
        private uint _item_id;
        /// <summary>
        /// Item id at tag 4, after the name. In PBPet it sits at tag 4, whereas PBWings and
        /// PBMounts put item_id at tag 2.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"item_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// 角色坐骑数据
    /// </summary>
    [ProtoContract(Name = @"PBMounts")]
    [System.Serializable]
    public class PBMounts : IExtensible
    {
        /// <summary>
        /// 坐骑ID
        /// </summary>
        private uint _mounts_id;
        /// <summary>
        /// Mount id at tag 1, followed by item_id at tag 2, the same as the PBWings layout.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"mounts_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint mounts_id
        {
            get { return _mounts_id; }
            set { _mounts_id = value; }
        }
        /// <summary>
        /// 物品ID
        /// </summary>
        private uint _item_id;
        [ProtoMember(2, IsRequired = false, Name = @"item_id", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
