/*
 * Loads and saves the player profile as an XML file and caches it in a static field. The files sit
 * in a folder named after the client version, fixed when the class is first used. Saving writes a
 * .bak file first and then copies it over the main file. Loading prefers the .bak file, falls back
 * to the main one, and deletes whichever yields no profile.
 */
using SelbeRix.Config;
using System;
using System.IO;
using UnityEngine;

namespace SelbeRix
{
    public class PlayerDataManager : LogicSingleton<PlayerDataManager>
    {
        public static string PlayerProfileFile = "player_profile.xml";
        public static PBPlayerProfile m_PlayerProfileCache = null;

        public static string PlayerProfileFileFolder = AssetPathDefine.ArchivesPath + '/' + (Common.AppManifest.GetInstance().ClientVersion);
        public static string PlayerProfileFilePath = string.Format("{0}/{1}", PlayerProfileFileFolder, PlayerProfileFile);
        public static string PlayerProfileABFilePath = string.Format("{0}/{1}.bak", PlayerProfileFileFolder, PlayerProfileFile);

        private PBNewbiesConfig m_NewbiesConfig = null;

        public static PBPlayerProfile GetPlayerProfile()
        {
            // Once a profile is cached, the files are not read again; SavePlayerProfile also
            // replaces the cache.
            if (m_PlayerProfileCache != null)
            {
                return m_PlayerProfileCache;
            }

            //AB存档影子格式
            if (File.Exists(PlayerProfileABFilePath))
            {
                m_PlayerProfileCache = LoadPlayerProfile(PlayerProfileABFilePath);
                if (m_PlayerProfileCache != null)
                {
                    return m_PlayerProfileCache;
                }
                File.Delete(PlayerProfileABFilePath);
            }

            //存档
            if (File.Exists(PlayerProfileFilePath))
            {
                m_PlayerProfileCache = LoadPlayerProfile(PlayerProfileFilePath);
                if (m_PlayerProfileCache != null)
                {
                    return m_PlayerProfileCache;
                }
                File.Delete(PlayerProfileFilePath);
            }
            // No profile yet: either neither file existed, or each one failed and was deleted.
            return null;
        }


        private static PBPlayerProfile LoadPlayerProfile(string dataFile)
        {
            return ProtoBufUtility.LoadPbFromXmlFile<PBPlayerProfile>(dataFile);
        }

        public static bool SavePlayerProfile(PBPlayerProfile pb)
        {
            //不备份存档，为了避免数据覆盖问题 直接存AB文件
            if (!System.IO.Directory.Exists(PlayerProfileFileFolder))
            {
                System.IO.Directory.CreateDirectory(PlayerProfileFileFolder);
            }

            bool ret = false;
            ret = ProtoBufUtility.SavePbToXmlFile<PBPlayerProfile>(pb, PlayerProfileABFilePath);
            // A failed write leaves the cache and the main file untouched.
            if (ret == false)
            {
                return false;
            }
            // The cache holds the caller's object, so later edits to pb show up in
            // GetPlayerProfile.
            m_PlayerProfileCache = pb;
            try
            {
                //删除存档，方便reset
                if (File.Exists(PlayerProfileFilePath))
                {
                    File.Delete(PlayerProfileFilePath);
                }
                // Errors here are swallowed; the .bak file already holds the save and is what
                // GetPlayerProfile reads first.
                File.Copy(PlayerProfileABFilePath, PlayerProfileFilePath);
            }
            catch (Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// Parsed once from the xml/newbies_data resource and kept on this instance.
        /// </summary>
        public PBNewbiesConfig GetNewbiesConfig()
        {
            if (m_NewbiesConfig != null)
            {
                return m_NewbiesConfig;
            }
            string newbiesText = Resources.Load("xml/newbies_data").ToString();
            m_NewbiesConfig = ProtoBufUtility.LoadPbFromXmlString<PBNewbiesConfig>(newbiesText);
            return m_NewbiesConfig;
        }
    }
}
