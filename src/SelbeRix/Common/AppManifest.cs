/*
 * Holds the app's root configuration and the locally cached data version, and turns packed integer
 * versions into dotted text. LoadInfo fills both fields, the root config from a bundled Resources
 * text asset and the version info from a JSON file in the bundle cache folder. It must run, or the
 * setters be used, before ClientVersion or the address getters can return real values. When
 * nothing is loaded, DataVersion falls back to zero and the address getters log the null access
 * and return an empty string.
 */
using System;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Common
{
    public class AppManifest : LogicSingleton<AppManifest>
    {
        public const string LocalDataRoot = "Data";
        public const string AppRootConfig = "app_root.json";
        public const string ResourceVersion = "res_version.json";

        PBAppRoot m_AppRoot;
        PBDataVersionInfo m_DataVersionInfo;

        public void LoadInfo()
        {
            // Resources.Load takes the path without extension, and ToString on the loaded asset
            // yields its text for JsonUtility.
            var agentConfig = Resources.Load("app_root");
            var text = agentConfig.ToString();
            m_AppRoot = JsonUtility.FromJson<PBAppRoot>(text);
            DebugWrapper.GetInstance().LogFormat("Load app root done: {0}", text);

            // Unlike the root config, the version info is read from the bundle cache folder
            // through AppPath, not from Resources.
            var localVersionInfo = ProtoBufUtility.LoadPbFromJsonFile<PBDataVersionInfo>(AppPath.GetBundleCachePath(ResourceVersion));
            m_DataVersionInfo = localVersionInfo;// 本地资源版本
        }

        public PBAppRoot AppRoot
        {
            get { return m_AppRoot; }
            set { m_AppRoot = value; }
        }
        /// <summary>
        /// Reads m_AppRoot directly with no null check, so it throws if LoadInfo has not run.
        /// </summary>
        public int ClientVersion { get { return m_AppRoot.client_version; } }

        public PBDataVersionInfo DataVersionInfo
        {
            get { return m_DataVersionInfo; }
            set { m_DataVersionInfo = value; }
        }

        public int DataVersion
        {
            // Zero stands for "no version info loaded", and it formats as 0.0.0.0.
            get { return m_DataVersionInfo == null ? 0 : m_DataVersionInfo.data_version; }
        }

        public string GetFormatedVersion()
        {
            var rawVersion = DataVersion;
            return GetFormatedVersion(rawVersion);
        }

        public static string GetFormatedVersion(int dataVersion)
        {
            var bigVersion = dataVersion / 100000000;
            var smallVersion = (dataVersion % 100000000) / 1000000;
            var revisionVersion = (dataVersion % 1000000) / 1000;
            var buildVersion = (dataVersion % 1000);

            var versionText = string.Format("{0}.{1}.{2}.{3}", bigVersion, smallVersion, revisionVersion, buildVersion);
            return versionText;
        }

        /// <summary>
        /// Uses the same layout without the last three digits. For example, 102003 gives 1,
        /// 2003/1000=2 and 3, so the result is "1.2.3".
        /// </summary>
        public static string GetFormatedClientVersion(int clientVersion)
        {
            var bigVersion = clientVersion / 100000;
            var smallVersion = (clientVersion % 100000) / 1000;
            var revisionVersion = (clientVersion % 1000);

            var versionText = string.Format("{0}.{1}.{2}", bigVersion, smallVersion, revisionVersion);
            return versionText;
        }

        public static int GetClientVersion(int dataVersion)
        {
            // Drops the build field, so 102003004 becomes 102003, which GetFormatedClientVersion
            // renders as "1.2.3".
            return dataVersion / 1000;
        }

        /// <summary>
        /// Every address getter follows the same pattern: a null m_AppRoot or server_list raises a
        /// NullReferenceException, which is logged and turned into an empty string instead of being
        /// rethrown.
        /// </summary>
        public string GetUpdateControlAddr()
        {
            try
            {
                return m_AppRoot.server_list.update_control;
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogError(e);
                return string.Empty;
            }
        }

        public string GetBIServiceAddr()
        {
            try
            {
                return m_AppRoot.server_list.bi_addr;
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogError(e);
                return string.Empty;
            }
        }

        public string GetLoginServiceAddr()
        {
            try
            {
                return m_AppRoot.server_list.login_addr;
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogError(e);
                return string.Empty;
            }
        }

        public string GetGameServiceAddr()
        {
            try
            {
                return m_AppRoot.server_list.game_addr;
            }
            catch(Exception e)
            {
                DebugWrapper.GetInstance().LogError(e);
                return string.Empty;
            }
        }

        public static string GetLocalFullPath(string subPath)
        {
            // Builds the same path as AppPath.GetBundleCachePath.
            return string.Format("{0}/{1}", AssetPathDefine.CachedBundlePath, subPath);
        }
    }
}
