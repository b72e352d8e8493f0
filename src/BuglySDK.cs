/*
 * Starts crash reporting through BuglyAgent with debug mode off and its exception handler on,
 * using the Android app id. Any exception thrown during setup is swallowed.
 */
using System;
using UnityEngine;

public class BuglySDK
{
    private static string _BuglyiOSAppId = "YOUR_BUGLY_IOS_APP_ID";
    private static string _BuglyAndroidAppId = "YOUR_BUGLY_ANDROID_APP_ID";

    public static void Initialize()
    {
        try
        {
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.InitWithAppId(_BuglyAndroidAppId);
            BuglyAgent.EnableExceptionHandler();

            DebugWrapper.GetInstance().Log("init bugly!");
        }
        catch (Exception)
        {
        }
    }
}
