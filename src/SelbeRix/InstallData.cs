/*
 * Copies the bundled asset files listed in filelist.txt from OriginBundlePath into
 * CachedBundlePath on first launch. The cached filelist.txt marks completion: NeedInstall tests
 * for it, and Install copies it only after every other file, so an interrupted install runs again
 * in full. Failures stop the coroutine and leave a message in Error. OBBInfo holds the expected
 * OBB length and CRC32 that DownloadOBB reads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix
{
    public class InstallData
    {
        /// <summary>
        /// Free space, in MB, required before any copying starts.
        /// </summary>
        const long MinWriteSizeMB = 200;

        /// <summary>
        /// InstallManager reads this after Install ends; nothing here sets it back to null.
        /// </summary>
        public static string Error = null;

        public static bool NeedInstall()
        {
            string localDataFolder = AssetPathDefine.CachedBundlePath;
            string localFileListPath = string.Format("{0}/filelist.txt", localDataFolder);
             if (File.Exists(localFileListPath))
             {
                 return false;
             }
            return true;
        }

        public static IEnumerator Install(System.Action<int, int> handleProgress)
        {
            string localDataFolder = AssetPathDefine.CachedBundlePath;
            string localStreamingFolder = AssetPathDefine.OriginBundlePath;

            DebugWrapper.GetInstance().Log("###############Install from path " + localStreamingFolder);

            string localFileListPath = string.Format("{0}/filelist.txt", localDataFolder);
            if (File.Exists(localFileListPath))
                yield break;
            PlayerPrefs.SetInt("ClientVersionKey", 100002);
            PlayerPrefs.SetInt("ResVersionKey", 100002);
            if (!AndroidSDCardHelper.SDCardHasEnoughSpace(MinWriteSizeMB))
            {
                Error = "SD card not enough space!";
                yield break;
            }

            int copyFileNum = 1;
            string originFileListPath = string.Format("{0}/filelist.txt", localStreamingFolder);
            string tmpFileListPath = string.Format("{0}/tmp/filelist.txt", localDataFolder);
            DebugWrapper.GetInstance().Log(string.Format("tmpFileListPath {0}", tmpFileListPath));
            // The list is copied to tmp and parsed there. The copy at the real path waits until
            // the end, since it marks the install as done.
            yield return FileHelper.CopyFile(originFileListPath, tmpFileListPath);
            if (!File.Exists(tmpFileListPath))
            {
                Error = "Copy filelist failed!";
                yield break;
            }

            PBFileVersionList localDataListInfo = null;
            try
            {
                localDataListInfo = ProtoBufUtility.LoadPbFromJsonFile<PBFileVersionList>(tmpFileListPath);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                Error = ex.Message;
            }
            if (!string.IsNullOrEmpty(Error))
                yield break;

            int fileCount = localDataListInfo.file_version.Count;

            if (handleProgress != null)
            {
                handleProgress(0, fileCount);
            }

            string originManifestPath = string.Format("{0}/{1}", localStreamingFolder, AssetPathDefine.BundleFolder);
            string cachedManifestPath = string.Format("{0}/{1}", localDataFolder, AssetPathDefine.BundleFolder);
            yield return FileHelper.CopyFile(originManifestPath, cachedManifestPath);
            if (!File.Exists(cachedManifestPath))
            {
                Error = "Copy manifest bundle failed!";
                yield break;
            }

            for (int i = 0; i < fileCount; ++i)
            {
                string filePath = localDataListInfo.file_version[i].file_path;
                string srcFilePath = string.Format("{0}/{1}", localStreamingFolder, filePath);
                string sdFilePath = string.Format("{0}/{1}", localDataFolder, filePath);
                // An existing file is deleted and copied again, so both branches end with the
                // bundled version. A failed delete aborts the install with its message in Error.
                if (!File.Exists(sdFilePath))
                {
                    yield return FileHelper.CopyFile(srcFilePath, sdFilePath);
                }
                else
                {
                    try
                    {
                        File.Delete(sdFilePath);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                        Error = ex.Message;
                        yield break;
                    }
                    yield return FileHelper.CopyFile(srcFilePath, sdFilePath);
                } 

                // copyFileNum is 1, so this runs for every file. It reports the 0-based index, so
                // with 50 files the last report is 49/50.
                if (i % copyFileNum == 0)
                {
                    if (handleProgress != null)
                    {
                        handleProgress(i, fileCount);
                    }
                }
            }

            // Written last; from here on NeedInstall returns false.
            yield return FileHelper.CopyFile(originFileListPath, localFileListPath);
        }

    }

    /// <summary>
    /// Filled from the OBB XML record. CheckOBB compares Length with the file size in bytes and
    /// CRC32 with CRC32Helper's value.
    /// </summary>
    public class OBBInfo
    {
        public long CRC32;
        public long Length;
    }
}
