/*
 * Runs the launch sequence as a chain of callbacks. Crash reporting and Adjust are set up and a
 * device event is sent, then come permissions, InstallManager's install phase, the manifest load
 * with the resource update check, and finally the LaunchGame scene. Each step starts only when the
 * previous one reports back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SelbeRix.Common;
using System.Collections.Generic;

namespace SelbeRix
{
    public class GameStartup : MonoBehaviour
    {
        public Transform GameModeSelection;

        void Start()
        {
            BuglySDK.Initialize();
            AdjustManager.instance.init();
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("device_id", SystemInfo.deviceUniqueIdentifier);
            parms.Add("fp_id", string.Empty);
            AdjustManager.instance.TrackEvent("YOUR_ADJUST_EVENT_TOKEN", parms);
             
            MonoBehaviourSingleton<AndroidPermissionManager>.instance.Startup(HandlePermissionEnd);
        }

        void HandlePermissionEnd()
        {
            MonoBehaviourSingleton<InstallManager>.instance.Startup(HandleInstallEnd);
        }

        void HandleInstallEnd()
        {
            SelbeRix.Common.AppManifest manifest = LogicSingleton<SelbeRix.Common.AppManifest>.GetInstance();
            manifest.LoadInfo();
            MonoBehaviourSingleton<ResourcesUpdater>.GetInstance().CheckOnce(OnUpdateCheckDone);
        }
        
        void OnUpdateCheckDone()
        {
            // EnterGame follows in the same call, without waiting on anything the upgrade starts.
            MonoBehaviourSingleton<ResourcesUpdater>.GetInstance().StartUpgradeLocalReources();
            EnterGame();
        }
        
        void EnterGame()
        {
            SceneManager.LoadScene("LaunchGame");
        }

        /// <summary>
        /// Loads the same scene straight from the UI, whatever stage the startup chain has reached.
        /// </summary>
        public void OnClickGameMode()
        {
            SceneManager.LoadScene("LaunchGame");
        }

        public void OnClickMatch3EditorMode()
        {
            // The editor reads app_root's addresses too, and may be chosen before the install's end loads them.
            LogicSingleton<SelbeRix.Common.AppManifest>.GetInstance().LoadInfo();
            SceneManager.LoadScene("LaunchEditor");
        }
    }
}
