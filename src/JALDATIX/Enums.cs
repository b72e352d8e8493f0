/*
 * Declares four protobuf-net enum contracts, each with its zero member, whose wire names repeat
 * the C# names, so fields of these types serialize as plain integers matching the protobuf schema
 * names.
 */
using ProtoBuf;

namespace JALDATIX
{
    /// <summary>
    /// Enums of the messages here; only the unset value 0 is used.
    /// </summary>
    [ProtoContract(Name = @"EEntityType")]
    public enum EEntityType
    {
        /// <summary>
        /// ProtoEnum fixes the wire name and value, so renaming the C# member later does not change
        /// what goes over the wire.
        /// </summary>
        [ProtoEnum(Name = @"ET_None", Value = 0)]
        ET_None = 0,
    }

    [ProtoContract(Name = @"EBehaviorState")]
    public enum EBehaviorState
    {
        [ProtoEnum(Name = @"State_None", Value = 0)]
        State_None = 0,
    }

    [ProtoContract(Name = @"EGenderType")]
    public enum EGenderType
    {
        [ProtoEnum(Name = @"Gender_None", Value = 0)]
        Gender_None = 0,
    }

    [ProtoContract(Name = @"ETriggerEventCode")]
    public enum ETriggerEventCode
    {
        [ProtoEnum(Name = @"Event_None", Value = 0)]
        Event_None = 0,
    }
}
