/*
 * Keeps locally cached resource bundles in step with a data version published by a remote
 * update-control JSON. It downloads only the files whose hash differs from the local manifest into
 * a working folder, then copies them into the bundle cache. Progress is kept on disk as list files
 * whose names mark each stage: pending, downloading, ready and patching. Each stage moves forward
 * by renaming the file, so an interrupted run can resume where it stopped. A repeating job runs
 * quiet checks, while CheckOnce lets a caller wait on a stored callback that FlushCallback fires
 * at whichever end point the chain reaches.
 */
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using LuaInterface;
using SelbeRix.Common;
using SelbeRix.Config;
using Tencent.TDR.DataReport;
using UnityEngine;
using UnityEngine.Networking;

namespace SelbeRix
{
    public class ResourcesUpdater : MonoBehaviourSingleton<ResourcesUpdater>
    {
        const string WorkingPath = "update";
        const string DataPath = "data";
        /// <summary>
        /// The stage files form a chain. GeneratePatchList writes this one, StartDownload renames
        /// it to DownloadList, and BatchDownload renames that to ReadyList once every file passes.
        /// StartUpgradeLocalReources then renames that to PatchingList and deletes it only when
        /// every copy verifies.
        /// </summary>
        const string PendingList = "patch.pending";
        const string DownloadList = "patch.dlist";
        const string ReadyList = "patch.ready";
        const string PatchingList = "patch.doing";
        /// <summary>
        /// The same name is used for the local manifest and for the remote list of the target
        /// version.
        /// </summary>
        public const string ResFileList = "filelist.txt";

        /// <summary>
        /// Holds the last parsed control. It is set to null after a fully successful batch
        /// download, and stays null after a parse failure.
        /// </summary>
        private PBUpdateControl m_UpdateControl;
        /// <summary>
        /// Handle of the in-flight control request; it is cleared when the request's callback runs.
        /// </summary>
        private Coroutine m_ControlRequest;

        private PBFileVersionList m_DownloadingList;
        /// <summary>
        /// Set by CheckControlList, and read by GetRemoteResPath inside BatchDownload. It must
        /// therefore be set before any download starts.
        /// </summary>
        private int m_TargetDataVersion;

        private IJobRepeat m_JobRepeat;
        private const float m_JobDelay = 10000.0f;
        private const float m_JobRate = 10000.0f;
        /// <summary>
        /// Set only when a control request actually started; FlushCallback invokes it once and then
        /// clears it.
        /// </summary>
        private System.Action m_CheckOnceCallback;

        void Start () {
            // Schedules CheckUpdateQuiet on a repeating job, and KillOnDetroy binds that job to
            // this game object.
            m_JobRepeat = SuperInvoke.RunRepeat(m_JobDelay, m_JobRate, -1, CheckUpdateQuiet);
            m_JobRepeat.KillOnDetroy(gameObject);
        }

        public void CheckOnce(System.Action onCheckDone)
        {
            // Downloads and stage files are written under this folder, so it must exist before the
            // request chain runs.
            var workingPath = GetLocalTempPath();
            if (!System.IO.Directory.Exists(workingPath))
            {
                System.IO.Directory.CreateDirectory(workingPath);
            }

            // With no request started (no internet), the caller is released at once. Otherwise the
            // callback waits for FlushCallback.
            if (DownloadControlList())
            {
                m_CheckOnceCallback = onCheckDone;
            }
            else
            {
                onCheckDone.Invoke();
            }
        }

        private void CheckUpdateQuiet()
        {
            // A quiet check is skipped while a control request is still pending and an earlier
            // control is still held.
            if (UpdateWorking()) return;

            var workingPath = GetLocalTempPath();
            if (!System.IO.Directory.Exists(workingPath))
            {
                System.IO.Directory.CreateDirectory(workingPath);
            }
            DownloadControlList();
        }

        private bool UpdateWorking()
        {
            return m_ControlRequest != null && null != m_UpdateControl;
        }

        /// 下载前会检查网络状况
        public bool DownloadControlList()
        {
            // Returns false without sending anything, which tells CheckOnce to fire its callback
            // immediately.
            if (!AppStartup.NetworkManager.InternetReachable())
            {
                return false;
            }

            // An earlier request is cancelled so that only one callback chain runs at a time.
            if (m_ControlRequest != null)
            {
                MonoBehaviourSingleton<WebRequestAsync>.GetInstance().CancelRequest(m_ControlRequest);
                m_ControlRequest = null;
            }

            var addr = LogicSingleton<AppManifest>.GetInstance().GetUpdateControlAddr();
            m_ControlRequest = MonoBehaviourSingleton<WebRequestAsync>.GetInstance().GetText(addr, (s) =>
            {
                // Cleared first, so that UpdateWorking and the next DownloadControlList see no
                // pending request.
                m_ControlRequest = null;
                // An empty response ends the check and keeps whatever control was held before.
                if (string.IsNullOrEmpty(s))
                {
                    FlushCallback();
                    return;
                }
                else
                {
                    try
                    {
                        m_UpdateControl = JsonUtility.FromJson<PBUpdateControl>(s);
                    }
                    catch (System.Exception e)
                    {
                        DebugWrapper.GetInstance().LogWarning(e);
                        // A parse failure leaves the control null, so CheckControlList just
                        // flushes the callback.
                        m_UpdateControl = null;
                    }
                    CheckControlList();
                }

            });
            return true;
        }

        void FlushCallback()
        {
            if (m_CheckOnceCallback != null)
            {
                m_CheckOnceCallback.Invoke();
                m_CheckOnceCallback = null;
            }
        }

        private void CheckControlList()
        {

            if (m_UpdateControl == null) // 无线上配置
            {
                FlushCallback();
                return;
            }

            var clientVersion = LogicSingleton<AppManifest>.GetInstance().ClientVersion;
            // No target entry exists for this client version, so there is nothing to update.
            var versionInfo = m_UpdateControl.GetTargetDataInfo(clientVersion);
            if (versionInfo == null)
            {
                FlushCallback();
                return;
            }

            var localFileList = AppManifest.GetLocalFullPath(ResFileList);

            if (m_CheckOnceCallback != null)
            {
                // The waiting CheckOnce caller is released here, before any download, but the
                // method goes on and may still start a download in the background.
                if (System.IO.File.Exists(localFileList) && versionInfo.update_mode != EUpdateMode.UPM_Force)
                {
                    // 省掉版本更新控制检测
                    FlushCallback();
                }
            }

            m_TargetDataVersion = m_UpdateControl.GetTargetDataVersion(clientVersion);
            // When already at the target version, any unfinished download list is dropped. If a
            // ready list exists, the whole working folder is deleted recursively.
            if (m_TargetDataVersion == LogicSingleton<AppManifest>.GetInstance().DataVersion)
            {
                if (System.IO.File.Exists(GetLocalTempPath(DownloadList)))
                {
                    CancelDownloading();
                }

                if (System.IO.File.Exists(GetLocalTempPath(ReadyList)))
                {
                    System.IO.Directory.Delete(GetLocalTempPath(), true);
                }

                FlushCallback();
                return;
            }

            var localList = GetLocalTempPath(DownloadList);
            // Resume path: a saved list with the target version restarts BatchDownload. A list
            // with another version is deleted, and the following check then falls through to fetch
            // a fresh list.
            if (System.IO.File.Exists(localList))
            {
                m_DownloadingList = ProtoBufUtility.LoadPbFromJsonFile<PBFileVersionList>(localList);
                if (m_DownloadingList == null || m_DownloadingList.data_version != m_TargetDataVersion)
                {
                    CancelDownloading();
                }
                else StartCoroutine(BatchDownload());
            }
            if (!System.IO.File.Exists(localList))
            {
                // The stale pending list and the data subfolder are removed before the fresh
                // remote list is requested.
                FileUtility.TryDelete(GetLocalTempPath(PendingList));
				
                FileUtility.TryDeleteDir(GetLocalTempPath(DataPath));

                var listPath = GetRemoteResPath(m_TargetDataVersion, ResFileList);
                MonoBehaviourSingleton<WebRequestAsync>.GetInstance()
                    .GetJson<PBFileVersionList>(listPath, (list) =>
                    {
                        // When GeneratePatchList writes nothing (a null list or no differences),
                        // StartDownload finds no pending file and only flushes the callback.
                        GeneratePatchList(list);
                        StartDownload();
                    });
            }
        }

        string GetRemoteResPath(int targetVersion, string subPath)
        {
            // For example, a target of 12 and the subPath "a.ab" give
            // "{data_addr}/{GetClientVersion(12)}/12/{BundleFolder}/a.ab".
            var clientVersion = AppManifest.GetClientVersion(targetVersion);
            var bundleRoot = AssetPathDefine.BundleFolder;
            return $"{m_UpdateControl.data_addr}/{clientVersion}/{targetVersion}/{bundleRoot}/{subPath}";
        }

        string GetLocalTempPath(string fileName = "")
        {
            // With the default empty name, the result ends in '/', which IsUnderFolder trims away.
            return $"{AssetPathDefine.CachedBundlePath}/{WorkingPath}/{fileName}";
        }

        private void CancelDownloading()
        {
            System.IO.File.Delete(GetLocalTempPath(DownloadList));
        }

        /// 根据本地版本和服务器版本 生成下载列表 决断哪些文件需要拉最新

        public void GeneratePatchList(PBFileVersionList targetList)
        {
            if (targetList == null)
            {
                return;
            }

            // An unreadable manifest or a duplicate path throws and is only logged. The map keeps
            // whatever it held up to that point, and every later file counts as changed.
            var localFileList = AppManifest.GetLocalFullPath(ResFileList);
            var localListMap = new Dictionary<string, string>();

            try
            {
                var localList = ProtoBufUtility.LoadPbFromJsonFile<PBFileVersionList>(localFileList);
                foreach (var file in localList.file_version)
                {
                    localListMap.Add(file.file_path, file.hash);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e);
            }

            var finalList = new PBFileVersionList();
            // A file is kept when it is absent locally or its hash differs. For example, local
            // {a:h1} and target {a:h1, b:h2} give a list holding only b.
            foreach (var file in targetList.file_version)
            {
                if (!IsResPathInside(file.file_path))
                {
                    DebugWrapper.GetInstance().LogErrorFormat("Res path rejected [{0}]", file.file_path);
                    continue;
                }
                var key = file.file_path;
                if (localListMap.ContainsKey(key))
                {
                    if (localListMap[key] == file.hash)
                        continue;
                }
                finalList.file_version.Add(file);
            }

            // An empty difference writes no pending list, so StartDownload ends the chain.
            if (finalList.file_version.Count == 0)
            {
                DebugWrapper.GetInstance().LogError("empty final patch list");
                return;
            }
            // The target version is stored so that a resumed run can compare data_version in
            // CheckControlList.
            finalList.data_version = targetList.data_version;
            finalList.repository_hash = targetList.repository_hash;

            ProtoBufUtility.SavePbToJsonFile<PBFileVersionList>(finalList, GetLocalTempPath(PendingList));
        }

        public void StartDownload()
        {
            if (!System.IO.File.Exists(GetLocalTempPath(PendingList)))
            {
                FlushCallback();
                return;
            }
            try {
                // File.Move throws if the destination already exists. The exception is caught
                // here, logged, and the callback is flushed.
                System.IO.File.Move(GetLocalTempPath(PendingList), GetLocalTempPath(DownloadList));
                StartCoroutine(BatchDownload());
            }
            catch(System.Exception e)
            {
                DebugWrapper.GetInstance().LogError(e);
                FlushCallback();
            }
        }

        IEnumerator BatchDownload()
        {
            // Counts rejected, failed and CRC-mismatched files. Any nonzero count leaves
            // DownloadList in place so that the next check resumes.
            int errDownload = 0;
            m_DownloadingList = ProtoBufUtility.LoadPbFromJsonFile<PBFileVersionList>(GetLocalTempPath(DownloadList));
            foreach (var file in m_DownloadingList.file_version)
            {
                if (!IsResPathInside(file.file_path))
                {
                    DebugWrapper.GetInstance().LogErrorFormat("Res path rejected [{0}]", file.file_path);
                    errDownload++;
                    continue;
                }

                // Checking the CRC before fetching lets a resumed run skip files that were already
                // downloaded intact.
                if (DownloadSuccess(file))
                {
                    continue;
                }

                var remotePath = GetRemoteResPath(m_TargetDataVersion, file.file_path);
                var localPath = GetLocalTempPath(file.file_path);
                FileUtility.TryCreateParentDirectory(localPath);

                // DownloadHandlerFile streams the response body straight into the working-folder
                // path.
                var req = new UnityEngine.Networking.UnityWebRequest(remotePath, UnityEngine.Networking.UnityWebRequest.kHttpVerbGET, new UnityEngine.Networking.DownloadHandlerFile(localPath), null);
                req.timeout = WebRequestAsync.DefaultTimeout;
                yield return req.SendWebRequest();
                if (WebRequestAsync.CheckResponseError(req))
                {
                    DebugWrapper.GetInstance().LogErrorFormat("Res download failed [{0}]", file.file_path);
                    errDownload++;
                    continue;
                }
                // The written file is verified against the crc32 value from the list.
                if (!DownloadSuccess(file))
                {
                    DebugWrapper.GetInstance().LogErrorFormat("Res check failed [{0}]", file.file_path);
                    errDownload++;
                    continue;
                }
            }

            if (errDownload == 0)
            {
                // The old ready list is removed first because File.Move fails when its destination
                // exists.
                FileUtility.TryDelete(GetLocalTempPath(ReadyList));
                System.IO.File.Move(GetLocalTempPath(DownloadList), GetLocalTempPath(ReadyList));
                // Setting the control to null makes UpdateWorking false. The callback below is
                // flushed whether or not errors occurred.
                m_UpdateControl = null;
                DebugWrapper.GetInstance().Log("-------------- Download success!");
            }
            FlushCallback();
            yield break;
        }

        /// <summary>
        /// Computes the CRC32 of the working-folder copy. Any open or read exception, such as a
        /// missing file, counts as not downloaded.
        /// </summary>
        private bool DownloadSuccess(PBFileVersion fileInfo)
        {
            var downloadPath = GetLocalTempPath(fileInfo.file_path);
            try {
                using (var fs = System.IO.File.Open(downloadPath, System.IO.FileMode.Open))
                {
                    fs.Seek(0, System.IO.SeekOrigin.Begin);
                    long crcValue;
                    CRC32Helper.Value(fs, out crcValue);
                    fs.Close();
                    return crcValue == fileInfo.crc32;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same CRC check as DownloadSuccess, but applied to the installed file in the bundle
        /// cache.
        /// </summary>
        private bool CheckLocalRes(PBFileVersion fileInfo)
        {
            var localBundlePath = AppPath.GetBundleCachePath(fileInfo.file_path);
            try
            {
                using (var fs = System.IO.File.Open(localBundlePath, System.IO.FileMode.Open))
                {
                    fs.Seek(0, System.IO.SeekOrigin.Begin);
                    long crcValue;
                    CRC32Helper.Value(fs, out crcValue);
                    fs.Close();
                    return crcValue == fileInfo.crc32;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool StartUpgradeLocalReources()
        {
            if (System.IO.File.Exists(GetLocalTempPath(ReadyList)))
            {
                // The rename happens before copying, so an interrupted upgrade leaves PatchingList
                // behind and the next call resumes it.
                System.IO.File.Move(GetLocalTempPath(ReadyList), GetLocalTempPath(PatchingList));
            }

            if (!System.IO.File.Exists(GetLocalTempPath(PatchingList)))
            {
                // Returns false only when there is nothing to patch; it returns true even if some
                // files failed.
                return false;
            }

            var upgradeList = ProtoBufUtility.LoadPbFromJsonFile<PBFileVersionList>(GetLocalTempPath(PatchingList));
            int errUpgrade = 0;
            foreach (var file in upgradeList.file_version)
            {
                if (!IsResPathInside(file.file_path))
                {
                    DebugWrapper.GetInstance().LogErrorFormat("Res path rejected [{0}]", file.file_path);
                    errUpgrade++;
                    continue;
                }

                // Files already installed with a matching CRC are skipped.
                if (CheckLocalRes(file))
                {
                    continue;
                }

                var downloadPath = GetLocalTempPath(file.file_path);
                var targetPath = AppPath.GetBundleCachePath(file.file_path);
                FileUtility.TryCreateParentDirectory(targetPath);
                // Overwrites the cached bundle; the copy is then verified against the listed CRC.
                System.IO.File.Copy(downloadPath, targetPath, true);

                if (!CheckLocalRes(file))
                {
                    DebugWrapper.GetInstance().LogErrorFormat("Res check failed [{0}]", file.file_path);
                    errUpgrade++;
                    continue;
                }
            }

            // PatchingList is kept when any file failed, so the next call retries the whole list.
            if (errUpgrade == 0)
            {
                System.IO.File.Delete(GetLocalTempPath(PatchingList));
            }

            return true;
        }

        /// <summary>
        /// The path must resolve inside both the working folder and the bundle cache. For example,
        /// "../x" resolves outside both and is rejected, and a GetFullPath exception also yields
        /// false.
        /// </summary>
        private bool IsResPathInside(string filePath)
        {
            try
            {
                return IsUnderFolder(GetLocalTempPath(), GetLocalTempPath(filePath))
                    && IsUnderFolder(AppPath.GetBundleCachePath(string.Empty), AppPath.GetBundleCachePath(filePath));
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private static bool IsUnderFolder(string folder, string path)
        {
            // The separator is appended so that root ".../update/" does not accept
            // ".../update2/a". The comparison is ordinal on the normalized full paths.
            var root = System.IO.Path.GetFullPath(folder).TrimEnd('/', '\\') + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
        }

    }
}
