using System;
using System.Collections.Generic;
using com.adjust.sdk;
using UnityEngine;
using UnityEngine.Networking;

public class AdjustManager : MonoBehaviour {
    public String appToken = "YOUR_ADJUST_APP_TOKEN";
    public AdjustLogLevel logLevel = AdjustLogLevel.Verbose;
    public AdjustEnvironment environment = AdjustEnvironment.Production;
	private bool isEnabled;
    private bool _offlineMode = true;
    private float _checkOfflineModeCounter = 5f;

    private static AdjustManager _instance = null;

	public static AdjustManager instance
	{
		get
		{
			if(_instance == null)
			{
				var go = new GameObject("Adjust");
				_instance = go.AddComponent<AdjustManager>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

    void OnApplicationPause(bool pauseStatus) {
        if (IsEditor()) return;
        if(!isEnabled) return;
        if (pauseStatus) {
            AdjustAndroid.OnPause();
        } else {
            AdjustAndroid.OnResume();
        }
    }

    void Update()
    {
        _checkOfflineModeCounter -= Time.deltaTime;
        if (_checkOfflineModeCounter < 0)
        {
            _checkOfflineModeCounter = 5f;
            bool isOffline = Application.internetReachability == NetworkReachability.NotReachable;
            if (isOffline != _offlineMode)
            {
                _offlineMode = isOffline;
                SetOfflineMode(isOffline);
            }
        }
    }


    public void init() {
        if(!isEnabled) {
            isEnabled = true;
            AdjustConfig config = new AdjustConfig (appToken, environment, (logLevel == AdjustLogLevel.Suppress));
            config.setLogLevel(logLevel);
            config.setSendInBackground(true);
            config.setLaunchDeferredDeeplink(true);
            config.setEventBufferingEnabled(false);
            config.setLogDelegate((msg) => {DebugWrapper.GetInstance().Log(msg);});
            config.setEventSuccessDelegate(EventSuccessCallback, "Adjust");
            config.setEventFailureDelegate(EventFailureCallback, "Adjust");
            config.setSessionSuccessDelegate(SessionSuccessCallback, "Adjust");
            config.setSessionFailureDelegate(SessionFailureCallback, "Adjust");
            config.setDeferredDeeplinkDelegate(DeferredDeeplinkCallback, "Adjust");
            config.setAttributionChangedDelegate(AttributionChangedCallback, "Adjust");
            Adjust.start (config);
            _offlineMode = Application.internetReachability == NetworkReachability.NotReachable;
            Adjust.setOfflineMode(_offlineMode);
	    } else {
            DebugWrapper.GetInstance().Log("Adjust already init");
        }
	}
    
    public void TrackEvent(string event_id, Dictionary<string, string> dict)
    {
        AdjustEvent adjustEvent = new AdjustEvent(event_id);
        if(dict!=null && dict.Count>0){
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                adjustEvent.addCallbackParameter(kvp.Key, kvp.Value);
            }
        }
        Adjust.trackEvent(adjustEvent);
    }

    public void SetOfflineMode(bool offline)
    {
        Adjust.setOfflineMode(offline);
    }

	public void AttributionChangedCallback(AdjustAttribution attributionData)
	{
		DebugWrapper.GetInstance().Log("Attribution changed!");

		if (attributionData.trackerName != null) {
			DebugWrapper.GetInstance().Log("Tracker name: " + attributionData.trackerName);
		}
		if (attributionData.trackerToken != null) {
			DebugWrapper.GetInstance().Log("Tracker token: " + attributionData.trackerToken);
		}
		if (attributionData.network != null) {
			DebugWrapper.GetInstance().Log("Network: " + attributionData.network);
		}
		if (attributionData.campaign != null) {
			DebugWrapper.GetInstance().Log("Campaign: " + attributionData.campaign);
		}
		if (attributionData.adgroup != null) {
			DebugWrapper.GetInstance().Log("Adgroup: " + attributionData.adgroup);
		}
		if (attributionData.creative != null) {
			DebugWrapper.GetInstance().Log("Creative: " + attributionData.creative);
		}
		if (attributionData.clickLabel != null) {
			DebugWrapper.GetInstance().Log("Click label: " + attributionData.clickLabel);
		}
		if (attributionData.adid != null) {
			DebugWrapper.GetInstance().Log("ADID: " + attributionData.adid);
		}
	}
		
    public void EventSuccessCallback(AdjustEventSuccess eventSuccessData)
	{
        DebugWrapper.GetInstance().Log("Event tracked successfully!");
        if (eventSuccessData.Message != null) {
			DebugWrapper.GetInstance().Log("Message: " + eventSuccessData.Message);
		}
		if (eventSuccessData.Timestamp != null) {
			DebugWrapper.GetInstance().Log("Timestamp: " + eventSuccessData.Timestamp);
		}
		if (eventSuccessData.Adid != null) {
			DebugWrapper.GetInstance().Log("Adid: " + eventSuccessData.Adid);
		}
		if (eventSuccessData.EventToken != null) {
			DebugWrapper.GetInstance().Log("EventToken: " + eventSuccessData.EventToken);
		}
		if (eventSuccessData.CallbackId != null) {
			DebugWrapper.GetInstance().Log("CallbackId: " + eventSuccessData.CallbackId);
		}
		if (eventSuccessData.JsonResponse != null) {
			DebugWrapper.GetInstance().Log("JsonResponse: " + eventSuccessData.GetJsonResponse());
		}
	}
	
    public void EventFailureCallback (AdjustEventFailure eventFailureData)
	{
        DebugWrapper.GetInstance().Log("Event tracking failed!");
        if (eventFailureData.Message != null) {
			DebugWrapper.GetInstance().Log("Message: " + eventFailureData.Message);
		}
		if (eventFailureData.Timestamp != null) {
			DebugWrapper.GetInstance().Log("Timestamp: " + eventFailureData.Timestamp);
		}
		if (eventFailureData.Adid != null) {
			DebugWrapper.GetInstance().Log("Adid: " + eventFailureData.Adid);
		}
		if (eventFailureData.EventToken != null) {
			DebugWrapper.GetInstance().Log("EventToken: " + eventFailureData.EventToken);
		}
		if (eventFailureData.CallbackId != null) {
			DebugWrapper.GetInstance().Log("CallbackId: " + eventFailureData.CallbackId);
		}
		if (eventFailureData.JsonResponse != null) {
			DebugWrapper.GetInstance().Log("JsonResponse: " + eventFailureData.GetJsonResponse());
		}
		DebugWrapper.GetInstance().Log("WillRetry: " + eventFailureData.WillRetry.ToString());
    }
	
    public void SessionSuccessCallback(AdjustSessionSuccess sessionSuccessData)
	{
        DebugWrapper.GetInstance().Log("Session tracked successfully!");
        if (sessionSuccessData.Message != null) {
			DebugWrapper.GetInstance().Log("Message: " + sessionSuccessData.Message);
		}
		if (sessionSuccessData.Timestamp != null) {
			DebugWrapper.GetInstance().Log("Timestamp: " + sessionSuccessData.Timestamp);
		}
		if (sessionSuccessData.Adid != null) {
			DebugWrapper.GetInstance().Log("Adid: " + sessionSuccessData.Adid);
		}
		if (sessionSuccessData.JsonResponse != null) {
			DebugWrapper.GetInstance().Log("JsonResponse: " + sessionSuccessData.GetJsonResponse());
		}
	}

    public void SessionFailureCallback(AdjustSessionFailure sessionFailureData)
	{
        DebugWrapper.GetInstance().Log("Session tracking failed!");
        if (sessionFailureData.Message != null) {
		    DebugWrapper.GetInstance().Log("Message: " + sessionFailureData.Message);
	    }
	    if (sessionFailureData.Timestamp != null) {
		    DebugWrapper.GetInstance().Log("Timestamp: " + sessionFailureData.Timestamp);
	    }
	    if (sessionFailureData.Adid != null) {
		    DebugWrapper.GetInstance().Log("Adid: " + sessionFailureData.Adid);
	    }
	    if (sessionFailureData.JsonResponse != null) {
		    DebugWrapper.GetInstance().Log("JsonResponse: " + sessionFailureData.GetJsonResponse());
	    }
	    DebugWrapper.GetInstance().Log("WillRetry: " + sessionFailureData.WillRetry.ToString());
	}
	
	private void DeferredDeeplinkCallback (String deeplinkURL)
    {
		DebugWrapper.GetInstance().Log("Deferred deeplink reported!");
		if (deeplinkURL != null)
        {
            DebugWrapper.GetInstance().Log("Deeplink URL: " + deeplinkURL);
		}
		else
        {
            DebugWrapper.GetInstance().Log("Deeplink URL is null!");
		}
	}
	
	private static bool IsEditor() {
		#if UNITY_EDITOR
			return true;
		#else
			return false;
		#endif
	}
}
