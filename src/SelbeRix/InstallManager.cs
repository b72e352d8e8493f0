/*
 * Drives the install phase of launch behind the loading UI. Startup runs DownloadOBB unless the
 * OBB is already marked installed. HandleDownloadOBBEnd and HandleEvent turn its outcome into a
 * retry, a quit prompt or the next step. InstallDataAsync then copies bundled assets and finally
 * calls the handler given to Startup. Retries go back through DownloadOBB.Download, which limits
 * them with its own counter, and DownloadOBB runs its coroutines on this singleton.
 */
using UnityEngine;
using SelbeRix.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SelbeRix
{
    public class InstallManager : MonoBehaviourSingleton<InstallManager>
    {
        public RectTransform CanvasRoot;
        public UIResLoading _loadingScript;
        public GameObject LoadingUI;

        /// <summary>
        /// Set by Startup and called once the data install succeeds.
        /// </summary>
        private System.Action _handleInstallEnd;
        
        public void Startup(System.Action handleInstallEnd)
        {
            _handleInstallEnd = handleInstallEnd;

            LoadingUI.SetActive(true);
            _loadingScript.gameObject.SetActive(true);

            bool isOBBInstalled = DownloadOBB.IsOBBInstalled();
            if (!isOBBInstalled)
            {
                _loadingScript.SetIndicateText("Check data file...");
                DebugWrapper.GetInstance().LogWarning("Download OBB start...");
                DownloadOBB.Download(HandleDownloadOBBProgress, _loadingScript, HandleDownloadOBBEnd);
                return;
            }

            StartCoroutine(InstallDataAsync());
        }

        /// <summary>
        /// If the OBB is not marked installed, this acts on InstallEvent, or continues to the data
        /// install when no event was recorded. If it is installed, needReboot true (from a
        /// completed download) shows the restart prompt, and false continues.
        /// </summary>
        void HandleDownloadOBBEnd(bool needReboot)
        {
            if (!DownloadOBB.IsOBBInstalled())
            {
                DebugWrapper.GetInstance().LogWarning("Download OBB end with failed!");
                if (DownloadOBB.InstallEvent != EInstallEvent.None)
                {
                    HandleEvent(DownloadOBB.InstallEvent);
                    return;
                }
                else
                {
                    StartCoroutine(InstallDataAsync());
                    return;
                }
            }
            if (needReboot)
            {
                HandleEvent(EInstallEvent.InstallOBBFailed);
            }
            else
            {
                StartCoroutine(InstallDataAsync());
            }
        }

        /// <summary>
        /// Public entry points that lead to the same two outcomes as HandleDownloadOBBEnd.
        /// </summary>
        public void OnInstallObbSucceed()
        {
            DebugWrapper.GetInstance().LogWarning("Install OBB end!");
            StartCoroutine(InstallDataAsync());
        }
        public void OnInstallObbFailed()
        {
            HandleEvent(EInstallEvent.InstallOBBFailed);
        }

        IEnumerator InstallDataAsync()
        {
            // The flag remains when a download never verified, for example when the app closed
            // mid-download. Reaching the data install with it set, such as when offline or after a
            // config fetch failure, ends in the network-failure prompt.
            if (UnityEngine.PlayerPrefs.HasKey("downloading_obb"))
            {
                HandleEvent(EInstallEvent.DownloadOBBRetryOutTimes);
                yield break;
            }

            if (InstallData.NeedInstall())
            {
                _loadingScript.SetIndicateText("Installing asserts at first launch, it doesn't use phone data ...");
                yield return InstallData.Install(HandleInstallProgress);
                // A failed copy leaves the app at a prompt whose only action quits, and the
                // handler is not called.
                if (!string.IsNullOrEmpty(InstallData.Error))
                {
                    _loadingScript.ShowMessageBox("Application will be quit because install assets failed!", HandleQuit);
                    yield break;
                }

            }

            if (_handleInstallEnd != null)
            {
                _handleInstallEnd();
            }
        }

        void HandleEvent(EInstallEvent evt)
        {
            DebugWrapper.GetInstance().LogError("Install manager " + evt.ToString());
            switch (evt)
            {
                case EInstallEvent.NoneSDCard:
                    _loadingScript.ShowMessageBox("Application will be quit because none sdcard on this phone!", HandleQuit);
                    break;
                case EInstallEvent.StartDownloadOBB:
                    _loadingScript.SetIndicateText("Download data file...");
                    break;
                // A missing record does not block launch: the data install proceeds without the
                // OBB.
                case EInstallEvent.DownloadOBBConfigFailed:
                    StartCoroutine(InstallDataAsync());
                    break;
                // Retries the whole check; DownloadOBB stops on its third call with
                // DownloadOBBRetryOutTimes.
                case EInstallEvent.OBBDownloadFailed:
                    _loadingScript.SetIndicateText("Check data file...");
                    DownloadOBB.Download(HandleDownloadOBBProgress, _loadingScript, HandleDownloadOBBEnd);
                    break;
                case EInstallEvent.OBBDownloadCancelled:
                    Application.Quit();
                    break;
                case EInstallEvent.DownloadOBBRetryOutTimes:
                    _loadingScript.ShowMessageBox("Download data failed, please check your network!", HandleQuit);
                    break;
                case EInstallEvent.InstallOBBFailed:
                    _loadingScript.ShowMessageBox("Download data finished, please restart application!", HandleQuit);
                    break;
                case EInstallEvent.NoneEnoughSpace:
                    _loadingScript.ShowMessageBox("SD card don't have enough space, please clear some unused data then restart this application!", HandleQuit);
                    break;
                default:
                    break;
            }
        }

        private void HandleDownloadOBBProgress(float progress, string text)
        {
            if (_loadingScript != null)
            {
                _loadingScript.SetProgressText(progress, text);
            }
        }

        private void HandleInstallProgress(int installCount, int totalCount)
        {
            if (_loadingScript != null)
            {
                string text = string.Format("{0}/{1}", installCount, totalCount);
                // For example, 12 of 48 gives 0.25, and Min keeps the bar at no more than 1.
                float progress = (float) installCount/(float) totalCount;
                progress = Mathf.Min(1.0f, progress);
                _loadingScript.SetProgressText(progress, text);
            }
        }

        void HandleQuit()
        {
            Application.Quit();
        }
    }
}
