/*
 * Maps the running platform to the name of its resource-bundle folder and builds paths under the
 * cached bundle location.
 */
using UnityEngine;

namespace SelbeRix.Common
{
    public class AppPath : SingletonBase<AppPath>
    {
        public static string GetBundleRootFolder()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    {
                        return "res_android";
                    }
                case RuntimePlatform.IPhonePlayer:

                    {
                        return "res_ios";
                    }
                // Each editor shares a folder with the player build for the same desktop platform.
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    {
                        return "res_mac";
                    }
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    {
                        return "res_pc";
                    }
                // Any platform not listed, including other desktop and web targets, falls back to
                // this folder name.
                default:
                    return "res_xx";
            }
        }

        /// <summary>
        /// 本地资源包
        /// </summary>
        public static string GetBundleCachePath(string subPath)
        {
            // Produces the same path as AppManifest.GetLocalFullPath.
            return $"{AssetPathDefine.CachedBundlePath}/{subPath}";
        }

        
    }
}
