/*
 * Holds editor build rules that decide which texture folders are packed into sprite atlases, under
 * which tag, and which textures count as raw files. Rule paths are lowercase with forward slashes
 * and relative to the project root, as in "assets/arts/ui/". Callers must pass asset paths in the
 * same form, because all matching is case-sensitive. GetSpritePackerList walks the folders on disk
 * and groups atlas-eligible images by folder. HasSpritePackerRule, GetSpritePackTag and
 * IsRawTexture classify one asset path at a time against the same PathRule tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SelbeRix.Editor
{
    public class BuildConfigHelper
    {
        /// <summary>
        /// Asset资源目录前缀
        /// </summary>
        private static string s_appAssetPathPrefix;
        private static string s_appPathPrefix;

        /// <summary>
        /// File extensions eligible for atlases, compared case-sensitively against the end of the
        /// path.
        /// </summary>
        private static string[] s_supportSpriteFiles = { ".png", ".tga" };
        /// <summary>
        /// 全路径的别名
        /// </summary>
        private static Dictionary<string, string> s_spritePackerAliasNames = new Dictionary<string, string> {
            { "assets/arts/ui/blueprint/bp", "blueprint_bp" },
            { "assets/arts/ui/blueprint/icon", "blueprint_icon" },
            { "assets/arts/ui/permit/icon", "permit_icon"},
            { "assets/arts/ui/task/icon", "task_icon" } };
        /// <summary> 
        /// texture的packer的文件夹过滤规则
        /// </summary>
        private static PathRule[] s_spritePackerRules = new PathRule[]
        {
            new PathRule{RootPath = "assets/arts/ui/",ExcludeFolders = new string[]{ "/resources/", "/raw/", "/editor/", "/avatar/", "/council/", "/texture/" } },
            new PathRule{RootPath = "assets/metagame/sprites/",ExcludeFolders = new string[]{"/3_dtile/" } },
        };
        /// <summary>
        /// 原始文件文件夹过滤规则，需要加入到firstscene的RawResLoader的RawResList
        /// </summary>
        private static PathRule[] s_rawTextureRules = new PathRule[]
        {
            new PathRule{RootPath = "assets/arts/ui/",IncludeFolders = new string[]{ "/raw/" }, ExcludeFolders = new string[]{ "/resources/", "/editor/" } }
        };

        /// <summary>
        /// Asset资源目录前缀
        /// </summary>
        private static string AppAssetPathPrefix
        {
            get
            {
                if (s_appAssetPathPrefix == null)
                {
                    // Lowercased with forward slashes so it can be compared with the lowercase,
                    // slash-normalized paths built below.
                    s_appAssetPathPrefix = Application.dataPath.Replace('\\', '/').ToLower();
                    if (s_appAssetPathPrefix.EndsWith("/", StringComparison.Ordinal))
                        s_appAssetPathPrefix = s_appAssetPathPrefix.Remove(s_appAssetPathPrefix.Length - 1);
                }
                return s_appAssetPathPrefix;
            }
        }

        private static string AppPathPrefix
        {
            get
            {
                if (s_appPathPrefix == null)
                {
                    var s = AppAssetPathPrefix;
                    // Removes the length of "/assets" (7 characters), giving the project root. For
                    // example, "C:/Proj/Assets" becomes "c:/proj/assets" and then "c:/proj".
                    s_appPathPrefix = s.Substring(0, s.Length - "/Assets".Length);
                }

                return s_appPathPrefix;
            }
        }

        /// <summary>
        /// 特殊目录的打包别名表
        /// </summary>
        public static Dictionary<string, string> SpritePackerAliasNames { get { return s_spritePackerAliasNames; } }

        /// <summary>
        /// 获得Appset目录相对路径（AppAssetPathPrefix）下对应文件夹下的所有支持的图片(*.PNG,*.TGA)
        /// </summary>
        /// <param name="spritesPacks"></param>
        public static void GetSpritePackerList(Dictionary<string, string[]> spritesPacks)
        {
            for (int i = 0; i < s_spritePackerRules.Length; i++)
            {
                var rule = s_spritePackerRules[i];
                string rootDir = AppPathPrefix + "/" + rule.RootPath;
                if (!Directory.Exists(rootDir))
                {
                    DebugWrapper.GetInstance().LogError("Dont exist dir " + rootDir, null);
                    continue;
                }

                // Lists only subdirectories, at every depth, and not rootDir itself, so images
                // placed directly in a rule's root are never collected.
                var dirs = Directory.GetDirectories(rootDir, "*", SearchOption.AllDirectories);
                for (int j = 0; j < dirs.Length; j++)
                {
                    string dir = (dirs[j]).Replace('\\', '/').ToLower();
                    // Builds a path relative to the project root, such as "assets/arts/ui/shop".
                    string subDir = dir.Substring(AppPathPrefix.Length + 1);
                    if (!subDir.EndsWith("/", StringComparison.Ordinal))
                    {
                        // The trailing slash lets a folder at the end of the path match the
                        // "/name/" patterns. "assets/arts/ui/raw" becomes "assets/arts/ui/raw/",
                        // which contains "/raw/" and is therefore excluded.
                        subDir += "/";
                    }
                    if (IsSatisfiedWithPathRule(subDir, rule))
                    {
                        IterateGetSpritePackerList(dir, spritesPacks);
                    }
                }
            }
        }

        private static void IterateGetSpritePackerList(string path, Dictionary<string, string[]> spritesPacks)
        {
            DirectoryInfo dir_info = new DirectoryInfo(path);
            // Looks only at this folder's own files. Subfolders get their own call from the loop
            // in GetSpritePackerList.
            FileInfo[] fileInfoes = dir_info.GetFiles("*", SearchOption.TopDirectoryOnly);
            if (fileInfoes == null || fileInfoes.Length < 1) return;
            // The dictionary key is relative to the Assets folder, without the "assets/" prefix:
            // "c:/proj/assets/arts/ui/shop" gives "arts/ui/shop".
            string subPath = path.Substring(AppAssetPathPrefix.Length + 1);
            List<string> supportSpriteFilePathes = new List<string>();
            for (int i = 0; i < fileInfoes.Length; i++)
            {
                string assetPath = subPath + '/' + fileInfoes[i].Name;
                bool isSupport = false;
                for (int j = 0; j < s_supportSpriteFiles.Length; j++)
                {
                    if (assetPath.EndsWith(s_supportSpriteFiles[j], StringComparison.Ordinal))
                    {
                        isSupport = true;
                        break;
                    }
                }
                if (!isSupport) continue;
                supportSpriteFilePathes.Add(assetPath);
            }
            if (supportSpriteFilePathes.Count > 0)
            {
                // Dictionary.Add throws if the folder is already a key, so the caller should pass
                // a dictionary that does not already contain these folders. Folders with no png or
                // tga files are left out.
                spritesPacks.Add(subPath, supportSpriteFilePathes.ToArray());
            }
        }

        /// <summary>
        /// 查询该资源图片是否需要加到packager上
        /// </summary>
        /// <param name="texAssetPath"></param>
        /// <returns></returns>
        public static bool HasSpritePackerRule(string texAssetPath)
        {
            // The path must be in lowercase "assets/..." form. Any path that satisfies one of the
            // sprite packer rules counts as packed.
            PathRule pathRule = GetSatisfiedPathRule(texAssetPath, s_spritePackerRules);
            if (pathRule == null) return false;
            return true;
        }

        /// <summary>
        /// 获得精灵图所属的Packager的tag
        /// </summary>
        /// <param name="texAssetPath"></param>
        /// <returns></returns>
        public static string GetSpritePackTag(string texAssetPath)
        {
            string tag = null;
            // Slashes are normalized so the directory can be looked up in the alias table.
            string dir = Path.GetDirectoryName(texAssetPath).Replace('\\', '/');
            //尝试从表中获得
            if (s_spritePackerAliasNames.TryGetValue(dir, out tag))
                return tag;

            int index = dir.LastIndexOf("/", StringComparison.Ordinal);
            if (index < 0)
                return dir;
            // Without an alias, the tag is the name of the image's folder.
            // "assets/arts/ui/shop/btn.png" gives "shop", while "assets/arts/ui/task/icon/a.png"
            // gives the alias "task_icon".
            tag = dir.Substring(index + 1);
            return tag;
        }

        /// <summary>
        /// 判断是否是原始文件，如果是，则需要在RawResLoader的RawResList增加该文件，用于游戏启动打包读取
        /// </summary>
        public static bool IsRawTexture(string texAssetPath)
        {
            return GetSatisfiedPathRule(texAssetPath, s_rawTextureRules) != null;
        }

        #region Rules
        /// <summary>
        /// 路径规则(相对资源路径后面带"/"， 小写格式)
        /// </summary>
        private class PathRule
        {
            /// <summary>
            /// A path must start with this prefix.
            /// </summary>
            public string RootPath;
            /// <summary>
            /// When present, at least one of these segments must appear in the path.
            /// </summary>
            public string[] IncludeFolders;
            /// <summary>
            /// When present, none of these segments may appear in the path.
            /// </summary>
            public string[] ExcludeFolders;
        }

        private static PathRule GetSatisfiedPathRule(string path, PathRule[] rules)
        {
            // Rules are tried in array order, and the first one that matches is returned.
            for (int i = 0; i < rules.Length; i++)
            {
                PathRule rule = rules[i];
                if (IsSatisfiedWithPathRule(path, rule))
                    return rule;
            }
            return null;
        }

        private static bool IsSatisfiedWithPathRule(string path, PathRule rule)
        {
            if (!path.StartsWith(rule.RootPath, StringComparison.Ordinal))
                return false;
            //包含文件夹的规则
            if (rule.IncludeFolders != null && rule.IncludeFolders.Length > 0)
            {
                bool isFound = false;
                for (int i = 0; i < rule.IncludeFolders.Length; i++)
                {
                    // This is a plain substring test on the whole path. For a file path, the file
                    // name is checked as well as its folders.
                    if (path.Contains(rule.IncludeFolders[i]))
                        isFound = true;
                }

                if (!isFound)
                    return false;
            }

            //排除文件夹的规则
            if (rule.ExcludeFolders != null && rule.ExcludeFolders.Length > 0)
            {
                for (int i = 0; i < rule.ExcludeFolders.Length; i++)
                {
                    // An exclusion wins over an inclusion. "assets/arts/ui/raw/editor/x.png"
                    // contains "/raw/" but fails the raw rule because it also contains "/editor/".
                    if (path.Contains(rule.ExcludeFolders[i]))
                        return false;
                }
            }
            return true;
        }
        #endregion
    }
}
