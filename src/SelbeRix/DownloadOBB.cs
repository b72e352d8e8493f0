/*
 * Fetches and verifies the main OBB expansion file. Download stores the callbacks, counts attempts
 * and checks the SD card. DownloadOBBInfo then loads the expected length and CRC32 into _obbInfo,
 * and CheckDownloadOBB compares them with the file on disk. Unless that file is already complete,
 * DownloadAsync streams it from the CDN and checks it again. Outcomes reach the stored end
 * callback, with InstallEvent giving the failure reason, and the coroutines run on the
 * InstallManager singleton.
 */
using UnityEngine;
using UnityEngine.Networking;
using SelbeRix.Common;
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace SelbeRix
{
    public class DownloadOBB : DownloadHandlerScript
    {
        // On the CDN of app_root's update server.
        static string URL => new Uri(new Uri(JsonUtility.FromJson<SelbeRix.Config.PBAppRoot>(Resources.Load("app_root").ToString()).server_list.update_control), "/cdn/client").ToString();

        /// <summary>
        /// Set only when the XML parses, and Download does not clear it, so a value from an earlier
        /// attempt stays if a later fetch fails.
        /// </summary>
        static OBBInfo _obbInfo = null;
        /// <summary>
        /// Outcome of CheckOBB. DownloadFromBreakpoint covers a missing file, a short file with
        /// room to finish, and a check that threw.
        /// </summary>
        public enum CheckResult
        {
            Existed,
            SDCardNotEnoughSpace,
            NeedReinstall,
            DownloadFromBreakpoint,
        }

        /// <summary>
        /// Failure reason read by InstallManager. Each Download resets it to None, and it stays
        /// None when the file verifies.
        /// </summary>
        public static EInstallEvent InstallEvent;
        /// <summary>
        /// Never reset and incremented before the test, so calls 1 and 2 proceed and call 3 reports
        /// DownloadOBBRetryOutTimes. A missing SD card also uses up an attempt.
        /// </summary>
        static int s_retryTimes = 0;
        /// <summary>
        /// These three come from the latest Download call and are kept static so the coroutines and
        /// message-box handlers can reach them; each call overwrites all three.
        /// </summary>
        static UIResLoading s_loadingScript;
        static System.Action<float, string> s_handleProgress;
        static System.Action<bool> s_handleDownloadEnd;

        /// <summary>
        /// Integer division drops the last three digits, so version code 10203 gives folder 10.
        /// </summary>
        static int VersionCodeMainPart
        {
            get
            {
                int versionCode = AndroidObbDownloadHelper.s_versionCode;
                return versionCode / 1000;
            }
        }
        
        /// <summary>
        /// For version code 10203 this is URL/10/10203/ followed by the OBB name and .xml. The
        /// record describes the file at ObbURL, so the two paths must change together.
        /// </summary>
        static string ConfigURL
        {
            get
            {
                string OBBName = AndroidObbDownloadHelper.GetMainOBBName();
                string configURL = string.Format("{0}/{1}/{2}/{3}.xml", URL, VersionCodeMainPart, AndroidObbDownloadHelper.s_versionCode, OBBName);
                return configURL;
            }
        }
        static string ObbURL
        {
            get
            {
                string OBBName = AndroidObbDownloadHelper.GetMainOBBName();
                string obbURL = string.Format("{0}/{1}/{2}/{3}", URL, VersionCodeMainPart, AndroidObbDownloadHelper.s_versionCode, OBBName);
                return obbURL;
            }
        }

        /// <summary>
        /// True if the OBBInstalled key exists with any value, or if there is no network at all; in
        /// that case Startup skips the download.
        /// </summary>
        public static bool IsOBBInstalled()
        {
            if (UnityEngine.PlayerPrefs.HasKey("OBBInstalled"))
                return true;
            if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
                return true;
            return false;
        }

        /// <summary>
        /// A file at least as long as expected is judged by CRC32 alone: a match gives Existed,
        /// anything else NeedReinstall. A shorter file sets needDownloadSize to the missing bytes
        /// and needs that much plus 200 MB free. A missing file gives DownloadFromBreakpoint with
        /// size 0, and an exception is logged and also gives DownloadFromBreakpoint.
        /// </summary>
        private static CheckResult CheckOBB(OBBInfo obbInfo, string obbPath, out long needDownloadSize)
        {
            needDownloadSize = 0;
            try
            {
                if (File.Exists(obbPath))
                {
                    using (FileStream fileStream = File.Open(obbPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        long fileSize = fileStream.Length;
                        if (fileSize >= obbInfo.Length)
                        {
                            long crc32 = 0;
                            if (CRC32Helper.Value(obbPath, out crc32) && crc32 == obbInfo.CRC32)
                            {
                                return CheckResult.Existed;
                            }
                            else
                            {
                                return CheckResult.NeedReinstall;
                            }
                        }
                        else
                        {
                            needDownloadSize = obbInfo.Length - fileSize;
                            // Shifting by 20 rounds down to MB: 314,572,800 missing bytes give
                            // 300, so 500 MB of free space is required.
                            long needDownloadMB = (needDownloadSize >> 10) >> 10;
                            if (!AndroidSDCardHelper.SDCardHasEnoughSpace(needDownloadMB + 200))
                            {
                                return CheckResult.SDCardNotEnoughSpace;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            return CheckResult.DownloadFromBreakpoint;
        }

        /// <summary>
        /// Early failures call the end callback with false at once. Otherwise the record is fetched
        /// on InstallManager, since this class is not a MonoBehaviour, and CheckDownloadOBB
        /// continues from there.
        /// </summary>
        public static void Download(System.Action<float, string> handleProgress, UIResLoading loadingScript, System.Action<bool> handleDownloadEnd)
        {
            InstallEvent = EInstallEvent.None;
            
            s_handleProgress = handleProgress;
            s_loadingScript = loadingScript;
            s_handleDownloadEnd = handleDownloadEnd;

            if (++s_retryTimes >= 3)
            {
                InstallEvent = EInstallEvent.DownloadOBBRetryOutTimes;
                s_handleDownloadEnd(false);
                return;
            }
            if (!AndroidObbDownloadHelper.IsMountedSDCard())
            {
                InstallEvent = EInstallEvent.NoneSDCard;
                s_handleDownloadEnd(false);
                return;
            }
            string checURL = ConfigURL;
            MonoBehaviourSingleton<InstallManager>.instance.StartCoroutine(DownloadOBBInfo(checURL, CheckDownloadOBB));
        }

        /// <summary>
        /// Errors are only logged. The callback always runs once, and a failure leaves _obbInfo
        /// unchanged.
        /// </summary>
        private static IEnumerator DownloadOBBInfo(string url, System.Action handleDownloadOBBInfoEnd)
        {
            DebugWrapper.GetInstance().LogWarning("Download OBB info from " + url);

            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                DebugWrapper.GetInstance().LogError(www.error);
                handleDownloadOBBInfoEnd();
                yield break;
            }
            try
            {
                byte[] bytes = www.bytes;
                string text = Encoding.UTF8.GetString(bytes);
                OBBInfo obj = XmlConfigManager.GetXmlByStringText<OBBInfo>(text);
                _obbInfo = obj;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            handleDownloadOBBInfoEnd();
        }
        
        /// <summary>
        /// Existed marks the file installed and reports false, meaning no restart is needed.
        /// NeedReinstall deletes the file, so the retry that OBBDownloadFailed triggers starts with
        /// no file. Any other result downloads, asking first when on mobile data.
        /// </summary>
        private static void CheckDownloadOBB()
        {
            DebugWrapper.GetInstance().LogWarning("Download OBB info end " + (_obbInfo == null ? "failed!" : "succeed!"));
            if (_obbInfo == null)
            {
                InstallEvent = EInstallEvent.DownloadOBBConfigFailed;
                s_handleDownloadEnd(false);
                return;
            }

            string obbPath = AndroidObbDownloadHelper.GetMainOBBPath();
            long needDownloadSize;
            CheckResult cr = CheckOBB(_obbInfo, obbPath, out needDownloadSize);

            if (cr == CheckResult.Existed)
            {
                DebugWrapper.GetInstance().LogWarning("Check download  obb existed!");
                if (UnityEngine.PlayerPrefs.HasKey("downloading_obb"))
                {
                    UnityEngine.PlayerPrefs.DeleteKey("downloading_obb");
                }
                // The value is 1 here and 2 after DownloadAsync; IsOBBInstalled tests only that
                // the key exists.
                UnityEngine.PlayerPrefs.SetInt("OBBInstalled", 1);
                UnityEngine.PlayerPrefs.Save();
                s_handleDownloadEnd(false);
            } 
            else if (cr == CheckResult.NeedReinstall)
            {
                File.Delete(obbPath);
                InstallEvent = EInstallEvent.OBBDownloadFailed;
                s_handleDownloadEnd(false);
            }
            else
            {
                DebugWrapper.GetInstance().LogWarning("Download OBB  check need do...");

                if (UnityEngine.Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    // 157,286,400 bytes shifted by 10 give 153,600 KB, shown as 150.00MB.
                    float downloadM = ((needDownloadSize >> 10) / 1024.0f);
                    string message = string.Format("Do you agree download data {0:0.00}MB via 3G/4G? We suggest you connect to wifi before continue download.", downloadM);
                    // Quit reports OBBDownloadCancelled, on which InstallManager quits the
                    // application.
                    s_loadingScript.ShowMessageBox(message, "Continue", "Quit", HandleAgressDownloadVia3Gor4G, HandleQuit);
                }
                else
                {
                    MonoBehaviourSingleton<InstallManager>.instance.StartCoroutine(DownloadAsync());
                }
            }
        }

        private static void HandleAgressDownloadVia3Gor4G()
        {
            MonoBehaviourSingleton<InstallManager>.instance.StartCoroutine(DownloadAsync());
        }

        private static void HandleQuit()
        {
            InstallEvent = EInstallEvent.OBBDownloadCancelled;
            s_handleDownloadEnd(false);
        }

        private static IEnumerator DownloadAsync()
        {
            string obbPath = AndroidObbDownloadHelper.GetMainOBBPath();

            s_loadingScript.SetIndicateText("Download data file...");

            DebugWrapper.GetInstance().LogError("Didn't have initialized obb file, download it...");

            // Cleared only when a later check gives Existed, so a download cut off by closing the
            // app leaves it set. InstallManager.InstallDataAsync treats a set flag as exhausted
            // retries.
            PlayerPrefs.SetInt("downloading_obb", 1);
            PlayerPrefs.Save();

            string obbDir = AndroidObbDownloadHelper.GetExpansionFilePath();
            // File.Exists is false for a directory, so this runs every time; CreateDirectory
            // leaves an existing directory as it is.
            if (!File.Exists(obbDir))
            {
                Directory.CreateDirectory(obbDir);
            }
            string downloadURL = ObbURL;

            UnityWebRequestAsyncOperation op = null;
            DownloadHandlerFileRange downloadHandler = null;
            try
            {
                UnityWebRequest www = new UnityWebRequest(downloadURL);
                downloadHandler = new DownloadHandlerFileRange(obbPath, www);
                www.downloadHandler = downloadHandler;
                op = www.SendWebRequest();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                if (op != null && op.webRequest != null)
                {
                    op.webRequest.Dispose();
                }
                if (downloadHandler != null)
                {
                    downloadHandler.Dispose();
                }

                InstallEvent = EInstallEvent.OBBDownloadFailed;
                s_handleDownloadEnd(false);
                yield break;
            }

            while (!op.isDone)
            {
                // Ten idle seconds leave the loop with the request unfinished. A partial file then
                // fails verification as OBBDownloadFailed, which triggers another counted
                // Download.
                if (downloadHandler.IdleTime > 10.0f)
                {
                    break;
                }

                if (op.webRequest.isHttpError || op.webRequest.isNetworkError)
                {
                    DebugWrapper.GetInstance().LogError(op.webRequest.error);
                    op.webRequest.Dispose();
                    downloadHandler.Dispose();
                    InstallEvent = EInstallEvent.OBBDownloadFailed;
                    s_handleDownloadEnd(false);
                    yield break;
                }

                yield return new WaitForSeconds(0.3f);
                string text = string.Format("{0:0.00}MB/{1:0.00}MB {2:0.00}KB/S", downloadHandler.CurFileSize, downloadHandler.TotalFileSize, downloadHandler.DownloadSpeed);
                s_handleProgress(op.progress, text);
            }
            // The request can end with an error between two polls, so it is checked again here.
            if (op.webRequest.isHttpError || op.webRequest.isNetworkError)
            {
                DebugWrapper.GetInstance().LogError(op.webRequest.error);
                op.webRequest.Dispose();
                downloadHandler.Dispose();
                InstallEvent = EInstallEvent.OBBDownloadFailed;
                s_handleDownloadEnd(false);
                yield break;
            }
            op.webRequest.Dispose();
            downloadHandler.Dispose();
          
            long needDownloadSize;
            CheckResult cr = CheckOBB(_obbInfo, obbPath, out needDownloadSize);

            if (cr == CheckResult.Existed)
            {
                if (PlayerPrefs.HasKey("downloading_obb"))
                {
                    PlayerPrefs.DeleteKey("downloading_obb");
                }
                PlayerPrefs.SetInt("OBBInstalled", 2);
                PlayerPrefs.Save();
            }
            else
            {
                InstallEvent = EInstallEvent.OBBDownloadFailed;
            }
            // True even when verification failed. InstallManager checks IsOBBInstalled first, so
            // true only brings up the restart message once the file is marked installed.
            s_handleDownloadEnd(true);
        }
    }
}
