/*
 * Static locations for bundle files: the shipped copy under streaming assets, a build output
 * beside the data folder, and the cache under persistent data that the loader reads. The fields
 * are computed once, when the class is initialized.
 */
using UnityEngine;
using System;

namespace SelbeRix
{
    public sealed class AssetPathDefine
    {
        public static string BundleFolder = "res_android";

        public static string OriginBundlePath = Application.streamingAssetsPath + "/" + BundleFolder;
        public static string BuildBundlePath = Application.dataPath + "/../" + BundleFolder;

        public static string CachedBundlePath = Application.persistentDataPath + "/" + BundleFolder;

        private static string s_streamingAssetsPath = null;
        /// <summary>
        /// Built lazily as a jar URL to the assets folder inside the main OBB path, and recomputed
        /// as long as it is empty.
        /// </summary>
        public static string StreamingAssetsPath
        {
            get
            {
                if (String.IsNullOrEmpty(s_streamingAssetsPath))
                {
                    string obbMainPath = AndroidObbDownloadHelper.GetMainOBBPath();
                    s_streamingAssetsPath = string.Format("jar:file://{0}!/assets", obbMainPath);
                }

                return s_streamingAssetsPath;
            }
        }

        public static string TemporaryPath = Application.temporaryCachePath;
        public static string ArchivesPath = Application.persistentDataPath;
        public static string DataPath = Application.persistentDataPath;
    }
}
