// Stands in for the Bugly crash-report agent: only logs (Debug.Log) what it is asked.
using UnityEngine;

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable) => Debug.Log($"[Bugly] ConfigDebugMode {enable}");
    public static void InitWithAppId(string appId) => Debug.Log($"[Bugly] InitWithAppId {appId}");
    public static void EnableExceptionHandler() => Debug.Log("[Bugly] EnableExceptionHandler");
}
