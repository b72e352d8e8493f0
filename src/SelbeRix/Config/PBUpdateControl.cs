/*
 * Decides, from update-control data, what a given client version may do. It looks the client
 * version up in the PBAvailableClient list to find the data version to load, and it checks whether
 * that version is the top or the checking version. Every query returns a safe answer (null,
 * InvalidVersion or false) when client or its version_info list is null, so it can be called on
 * data that is only partly filled. PBAvailableClient holds the version markers and the per-version
 * entries those queries read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBUpdateControl")]
    [XmlType(TypeName = "PBUpdateControl")]
    public class PBUpdateControl
    {
        /// <summary>
        /// Value GetTargetDataVersion returns when no entry matches; an entry whose data_version
        /// really is 0 gives the same result as no entry at all.
        /// </summary>
        public const int InvalidVersion = 0;

        [ProtoMember(1, IsRequired = false, Name = @"control_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("control_version")]
        public string control_version = String.Empty;

        [ProtoMember(2, IsRequired = false, Name = @"data_addr", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("data_addr")]
        public string data_addr = String.Empty;

        [ProtoMember(3, IsRequired = false, Name = @"standby_data_addr", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("standby_data_addr")]
        public string standby_data_addr = String.Empty;

        [ProtoMember(4, IsRequired = false, Name = @"client", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        [XmlElement("client", Order = 4)]
        public PBAvailableClient client = null;

        /// <summary>
        /// Linear search that returns the first entry whose client_version equals the argument;
        /// later duplicates are never seen, and a missing client, missing list or no match all
        /// return null.
        /// </summary>
        public PBVersionInfo GetTargetDataInfo(int clientVersion)
        {
            if(client == null)
            {
                return null;
            }

            if(client.version_info == null)
            {
                return null;
            }

            foreach (PBVersionInfo info in client.version_info)
            {
                if(clientVersion == info.client_version)
                {
                    return info;
                }
            }

            return null;
        }

        public int GetTargetDataVersion(int clientVersion)
        {
            PBVersionInfo info = GetTargetDataInfo(clientVersion);
            // Example: with version_info holding {client_version 5, data_version 12}, an argument
            // of 5 gives 12 and an argument of 6 gives InvalidVersion (0).
            return info == null ? PBUpdateControl.InvalidVersion : info.data_version;
        }

        /// <summary>
        /// Compares only checking_version, yet it still returns false when version_info is null, so
        /// a client with no version list never counts as checking.
        /// </summary>
        public bool IsCheckingVersion(int clientVersion)
        {
            if(client == null)
            {
                return false;
            }

            if(client.version_info == null)
            {
                return false;
            }

            return client.checking_version == clientVersion;
        }

        /// <summary>
        /// Gives true exactly when GetTargetDataInfo would return non-null, and uses the same null
        /// checks and client_version match.
        /// </summary>
        public bool IsValidVersion(int clientVersion)
        {
            if (client == null)
            {
                return false;
            }

            if (client.version_info == null)
            {
                return false;
            }

            foreach (PBVersionInfo info in client.version_info)
            {
                if (info.client_version == clientVersion)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like IsCheckingVersion, this returns false whenever client or its version_info list is
        /// null, even though only top_version is compared.
        /// </summary>
        public bool IsTopVersion(int clientVersion)
        {
            if (client == null)
            {
                return false;
            }

            if (client.version_info == null)
            {
                return false;
            }

            return client.top_version == clientVersion;
        }
    }

    /// <summary>
    /// Holds the top and checking version markers, plus one PBVersionInfo entry for each supported
    /// client version, which PBUpdateControl searches.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBAvailableClient")]
    [XmlType(TypeName = "PBAvailableClient")]
    public class PBAvailableClient
    {
        [ProtoMember(1, IsRequired = false, Name=@"top_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("top_version")]
        public int top_version;

        [ProtoMember(2, IsRequired = false, Name=@"checking_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("checking_version")]
        public int checking_version;

        /// <summary>
        /// Repeated field with no default attribute; the list starts empty, and the null checks in
        /// PBUpdateControl cover the case where it has been set to null.
        /// </summary>
        [ProtoMember(3, Name=@"version_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("version_info", Order = 3)]
        public List<PBVersionInfo> version_info = new List<PBVersionInfo>();

    }
}
