/*
 * Walks the player through a fixed list of Android runtime permissions, one at a time, before the
 * game continues. Startup fills a queue and starts a coroutine for the first permission. Each
 * coroutine either requests the permission through a Java plugin class or, if it is already
 * granted, moves on to the next one. OnAllow, OnDeny, OnDenyAndNeverAskAgain and OnError take the
 * outcome and run any caller callbacks held in static fields. Each then advances the queue, shows
 * a tip with a retry or settings button, or opens the app's settings page. The end handler runs
 * once the queue is empty after a grant or an already-granted check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix;
using SelbeRix.Common;

public class AndroidPermissionManager : MonoBehaviourSingleton<AndroidPermissionManager>
{
    private const string PackageName = "com.ixnelix.aniland.libandroidplugin.PermissionManager";

    /// <summary>
    /// Callbacks for the one outstanding request. RequestPermission sets them and each result
    /// handler clears them after running, so a set serves a single result.
    /// </summary>
    private static Action onAllowCallback;
    private static Action onDenyCallback;
    private static Action onDenyAndNeverAskAgainCallback;
    private static Action onErrorCallback;

    public Text TipText;
    public Button ContinueBtn;

    /// <summary>
    /// Runs when the last queued permission is granted or already held. A denial leaves it waiting
    /// until a retry succeeds.
    /// </summary>
    private Action _handlePermissionEnd;
    private Queue<AndroidPermission> _permissions = new Queue<AndroidPermission>();
    private AndroidPermission[] _necessaryPermissionList = new AndroidPermission[] {
                                                                AndroidPermission.READ_EXTERNAL_STORAGE,
                                                                AndroidPermission.WRITE_EXTERNAL_STORAGE,
                                                                AndroidPermission.READ_PHONE_STATE
                                                            };
    public void Startup(Action handlePermissionEnd)
    {
        _handlePermissionEnd = handlePermissionEnd;

        for(int index = 0; index < _necessaryPermissionList.Length; ++index)
        {
            _permissions.Enqueue(_necessaryPermissionList[index]);
        }

        // Only the first permission is started here. The rest are dequeued one by one by the
        // coroutine or by OnAllow, so requests never overlap.
        if(_permissions.Count > 0)
        {
            string permissionStr = GetPermissionStr(_permissions.Dequeue());
            StartCoroutine(RequestPermissionAsync(permissionStr));
        }
        else if(_handlePermissionEnd != null)
        {
            _handlePermissionEnd();
        }
    }

    IEnumerator RequestPermissionAsync(string permissionStr)
    {
        // Waits one frame before querying, so even the first check runs after Startup has
        // returned.
        yield return null;

        if(!IsPermitted(permissionStr))
        {
            // The queue does not advance here; it waits for one of the result handlers.
            RequestPermission(permissionStr);
        }
        else
        {
            if(_permissions.Count > 0)
            {
                string nextPermissionStr = GetPermissionStr(_permissions.Dequeue());
                StartCoroutine(RequestPermissionAsync(nextPermissionStr));
            }
            else if(_handlePermissionEnd != null)
            {
                _handlePermissionEnd();
            }
        }
    }

    IEnumerator OpenPermissionSettingAsync()
    {
        yield return null;
        OpenPermissionSetting();
    }

    public static bool IsPermitted(string permissionStr)
    {
        // A fresh plugin class handle is made for every check and disposed by the using block.
        using (AndroidJavaClass pluginClass = new AndroidJavaClass(PackageName))
        {
            return pluginClass.CallStatic<bool>("hasPermission", permissionStr);
        }
    }

    /// <summary>
    /// Startup's path passes no callbacks, so all four static slots are null for those requests.
    /// </summary>
    public static void RequestPermission(string permissionStr, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null, Action onError = null)
    {
        using (AndroidJavaClass pluginClass = new AndroidJavaClass(PackageName))
        {
            pluginClass.CallStatic("requestPermission", permissionStr);
            onAllowCallback = onAllow;
            onDenyCallback = onDeny;
            onDenyAndNeverAskAgainCallback = onDenyAndNeverAskAgain;
            onErrorCallback = onError;
        }
    }

    public static void OpenPermissionSetting()
    {
        try
        {
            // Builds a package URI for this app and starts the system's application details
            // settings screen with it. Any exception along these Java calls is logged and not
            // rethrown.
            using (var unity3DPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {            
                using (var activity = unity3DPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    string packageName = activity.Call<string>("getPackageName");
                    DebugWrapper.GetInstance().Log("getPackageName " + packageName);
                     
                    using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                    {
                        DebugWrapper.GetInstance().Log("android.net.Uri ");

                        using (var uri = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                        {
                            DebugWrapper.GetInstance().Log("fromParts");

                            using (var intent = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uri))
                            {
                                intent.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");

                                intent.Call<AndroidJavaObject>("setFlags", 0x10000000);

                                activity.Call("startActivity", intent);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static string GetPermissionStr(AndroidPermission permission)
    {
        // For example, READ_PHONE_STATE becomes android.permission.READ_PHONE_STATE, so the enum
        // names must match the Android permission names.
        return "android.permission." + permission.ToString();
    }

    void OnAllow(string permissionStr)
    {
        if(onAllowCallback != null)
        {
            onAllowCallback();
        }

        // Cleared before the queue advances, so callbacks from this request cannot fire for the
        // next one.
        ResetAllCallBacks();

        TipText.gameObject.SetActive(false);
        ContinueBtn.gameObject.SetActive(false);
        
        if(_permissions.Count > 0)
        {
            string newPermissionStr = GetPermissionStr(_permissions.Dequeue());
            StartCoroutine(RequestPermissionAsync(newPermissionStr));
        }
        else if(_handlePermissionEnd != null)
        {
            _handlePermissionEnd();
        }
    }

    void OnDeny(string permissionStr)
    {
        if(onDenyCallback != null)
        {
            onDenyCallback();
        }
        
        ResetAllCallBacks();
        
        TipText.gameObject.SetActive(true);
        TipText.text = "In order to keep game running. Please make sure allow the following permission requests.";
        ContinueBtn.gameObject.SetActive(true);
        // Old listeners are removed first, so repeated denials leave a single retry listener
        // rather than a stack of them.
        ContinueBtn.onClick.RemoveAllListeners();
        ContinueBtn.onClick.AddListener(() => 
        {
            // The retry goes through the coroutine, which checks IsPermitted first. A permission
            // granted in the meantime just advances the queue.
            StartCoroutine(RequestPermissionAsync(permissionStr));
        });
    }

    void OnDenyAndNeverAskAgain(string permissionStr)
    {
        if(onDenyAndNeverAskAgainCallback != null)
        {
            onDenyAndNeverAskAgainCallback();
        }
        
        ResetAllCallBacks();

        TipText.gameObject.SetActive(true);
        TipText.text = "Because you denied the permission request. The application will quit without necessary persmissions. But you also can allow the permission from setting UI, you should reboot the application after you allow the permissions.";
        // On this path the queue is not advanced and the end handler is not called; the button
        // only opens the settings page.
        ContinueBtn.gameObject.SetActive(true);
        ContinueBtn.onClick.RemoveAllListeners();
        ContinueBtn.onClick.AddListener(() => 
        {
            StartCoroutine(OpenPermissionSettingAsync());
        });
    }

    void OnError(string permissionStr)
    {
        if(onErrorCallback != null)
        {
            onErrorCallback();
        }

        ResetAllCallBacks();
        // Unlike the deny paths, an error opens the settings page at once, with no tip or button.
        StartCoroutine(OpenPermissionSettingAsync());
    }

    private void ResetAllCallBacks()
    {
        onAllowCallback = null;
        onDenyCallback = null;
        onDenyAndNeverAskAgainCallback = null;
        onErrorCallback = null;
    }
}
