// Stands in for the Adjust SDK (com.adjust.sdk): analytics that only log (Debug.Log) what they are asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustLogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

    public class AdjustConfig
    {
        public readonly string appToken;
        public readonly AdjustEnvironment environment;
        public readonly bool allowSuppressLogLevel;
        public AdjustLogLevel logLevel = AdjustLogLevel.Info;
        public bool sendInBackground, launchDeferredDeeplink, eventBufferingEnabled;
        /// <summary>
        /// These delegates are only stored and never called in this stub, unlike the Adjust SDK,
        /// which calls them on attribution changes and tracking responses.
        /// </summary>
        public Action<string> logDelegate, deferredDeeplinkDelegate;
        public Action<AdjustEventSuccess> eventSuccessDelegate;
        public Action<AdjustEventFailure> eventFailureDelegate;
        public Action<AdjustSessionSuccess> sessionSuccessDelegate;
        public Action<AdjustSessionFailure> sessionFailureDelegate;
        public Action<AdjustAttribution> attributionChangedDelegate;

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.appToken = appToken;
            this.environment = environment;
            this.allowSuppressLogLevel = allowSuppressLogLevel;
        }

        public void setLogLevel(AdjustLogLevel level) => logLevel = level;
        public void setSendInBackground(bool value) => sendInBackground = value;
        public void setLaunchDeferredDeeplink(bool value) => launchDeferredDeeplink = value;
        public void setEventBufferingEnabled(bool value) => eventBufferingEnabled = value;
        public void setLogDelegate(Action<string> d, string sceneName = "Adjust") => logDelegate = d;
        public void setEventSuccessDelegate(Action<AdjustEventSuccess> d, string sceneName = "Adjust") => eventSuccessDelegate = d;
        public void setEventFailureDelegate(Action<AdjustEventFailure> d, string sceneName = "Adjust") => eventFailureDelegate = d;
        public void setSessionSuccessDelegate(Action<AdjustSessionSuccess> d, string sceneName = "Adjust") => sessionSuccessDelegate = d;
        public void setSessionFailureDelegate(Action<AdjustSessionFailure> d, string sceneName = "Adjust") => sessionFailureDelegate = d;
        public void setDeferredDeeplinkDelegate(Action<string> d, string sceneName = "Adjust") => deferredDeeplinkDelegate = d;
        public void setAttributionChangedDelegate(Action<AdjustAttribution> d, string sceneName = "Adjust") => attributionChangedDelegate = d;
    }

    public class AdjustEvent
    {
        public readonly string eventToken;
        public readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
        public void addCallbackParameter(string key, string value) => callbackParameters[key] = value;
    }

    public class AdjustAttribution
    {
        public string trackerName, trackerToken, network, campaign, adgroup, creative, clickLabel, adid;
    }

    public class AdjustEventSuccess
    {
        public string Message, Timestamp, Adid, EventToken, CallbackId;
        public Dictionary<string, object> JsonResponse;
        public string GetJsonResponse() => JsonResponse == null ? null : System.Text.Json.JsonSerializer.Serialize(JsonResponse);
    }

    public class AdjustEventFailure : AdjustEventSuccess
    {
        public bool WillRetry;
    }

    public class AdjustSessionSuccess
    {
        public string Message, Timestamp, Adid;
        public Dictionary<string, object> JsonResponse;
        public string GetJsonResponse() => JsonResponse == null ? null : System.Text.Json.JsonSerializer.Serialize(JsonResponse);
    }

    public class AdjustSessionFailure : AdjustSessionSuccess
    {
        public bool WillRetry;
    }

    public static class Adjust
    {
        public static void start(AdjustConfig config) =>
            Debug.Log($"[Adjust] start app {config.appToken} in {config.environment}, log level {config.logLevel}");

        public static void trackEvent(AdjustEvent adjustEvent) =>
            Debug.Log($"[Adjust] trackEvent {adjustEvent.eventToken} {string.Join(",", adjustEvent.callbackParameters)}");

        public static void setOfflineMode(bool enabled) => Debug.Log($"[Adjust] setOfflineMode {enabled}");
    }

    public static class AdjustAndroid
    {
        public static void OnPause() => Debug.Log("[Adjust] OnPause");
        public static void OnResume() => Debug.Log("[Adjust] OnResume");
    }
}
