/*
 * Runs UnityWebRequest GET and POST calls as coroutines on one scene-persistent MonoBehaviour and
 * reports each result through a callback. Each public entry point starts one coroutine. The
 * coroutine builds the request, applies a timeout, waits on SendWebRequest and then passes a
 * Response with the elapsed seconds to the callback. Every coroutine writes into the one shared
 * result field before handing it on. Response reads straight from the live request, and the using
 * block disposes that request right after the callback, so response data must be read or copied
 * inside the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public struct Response
{
    /// <summary>
    /// Response holds no data of its own. Each property reads from this request when it is
    /// accessed, so read them before HttpClient disposes the request after the callback returns.
    /// </summary>
    UnityWebRequest webRequest;

    /// <summary>
    /// Seconds between sending and completion, measured with Time.timeSinceLevelLoad. The
    /// one-argument Init leaves it unchanged.
    /// </summary>
    public float DuringTime
    {
        get;
        private set;
    }

    public byte[] Bytes
    {
        get { return webRequest.downloadHandler.data; }
    }

    public string Text
    {
        get { return webRequest.downloadHandler.text; }
    }

    public string Error
    {
        get { return webRequest.error; }
    }

    public byte[] PostBytes
    {
        get { return webRequest.uploadHandler.data; }
    }

    public Texture2D texture
    {
        get { return DownloadHandlerTexture.GetContent(webRequest); }
    }

    /// <summary>
    /// Sets the request on this instance and returns it by value. When called on a field, as
    /// HttpClient does with result, the field itself changes and the caller gets a copy of it.
    /// </summary>
    public Response Init(UnityWebRequest webRequest)
    {
        this.webRequest = webRequest;
        return this;
    }

    public Response Init(UnityWebRequest webRequest, float duringTime)
    {
        // The time is set first, and the request is then stored through the one-argument overload.
        DuringTime = duringTime;
        return Init(webRequest);
    }
}


/// <summary>
/// Options for the deferred POST started by HttpClient.Post(url, postData). Each setter returns
/// this, so calls can be chained on the returned object within the same frame.
/// </summary>
public class Request
{
    public string url;
    public byte[] postData;
    public System.Action<Response, System.Object> onResponse;
    public System.Object onResponseParam;
    /// <summary>
    /// Timeout in seconds for the Request-based path, which uses it instead of HttpClient.Timeout.
    /// </summary>
    public int timeout = 4;

    public Request SetOnResponse(System.Action<Response, System.Object> callback)
    {
        onResponse = callback;
        return this;
    }

    public Request SetOnResponseParam(System.Object callback)
    {
        onResponseParam = callback;
        return this;
    }

    public Request SetTimeout(int second)
    {
        timeout = second;
        return this;
    }

}

public class HttpClient : MonoBehaviour
{
    private static HttpClient instance = null;

    /// <summary>
    /// A single Response shared by every request; it is overwritten just before each callback runs.
    /// </summary>
    private Response result;

    public HttpClient()
    {
        result = new Response();
    }

    /// <summary>
    /// Seconds applied by every overload that does not take a Request. StartCoroutine runs the
    /// coroutine synchronously up to its first yield, so this value is copied into the request
    /// inside the Post or Get call. Changing it later does not affect a request that has already
    /// started.
    /// </summary>
    public int Timeout = 6;

    public static HttpClient Instance
    {
        get
        {
            // On first access this creates a GameObject marked DontDestroyOnLoad, so running
            // coroutines survive scene changes. Later calls return the same component.
            if (instance == null)
            {
                GameObject obj = new GameObject("HttpClient");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<HttpClient>();
            }

            return instance;
        }
    }

    //返回请求对象
    public Request Post(string url, byte[] postData)
    {
        // The coroutine yields before it reads url, postData, timeout or the callbacks, so setters
        // chained on the returned Request still take effect.
        var client = new Request();
        client.url = url;
        client.postData = postData;
        StartCoroutine(WaitForPostResult(client));
        return client;
    }

    public void Post(string url, byte[] postData, System.Action<Response> callback)
    {
        StartCoroutine(WaitForPostResult(url, postData, callback));
    }

    //带有两个参数的回调函数
    public void Post(string url, byte[] postData, System.Action<Response, System.Object> callback, System.Object param)
    {
        StartCoroutine(WaitForPostResult(url, postData, callback, param));
    }

    public void Post(string url, WWWForm form, System.Action<Response> callback)
    {
        // UnityWebRequest.Post encodes the WWWForm fields as the request body.
        StartCoroutine(WaitForPostResult(url, form, callback));
    }

    public void Get(string url, System.Action<Response> callback)
    {
        StartCoroutine(WaitForGetResult(url, callback));
    }

    private IEnumerator WaitForPostResult(string url, byte[] postData, System.Action<Response> callback)
    {
        // The raw upload handler sends postData as given. The buffer download handler makes Bytes
        // and Text readable, and PostBytes returns the uploaded bytes.
        using (var wr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData)))
        {
            wr.timeout = Timeout;
            // Start time for DuringTime. For example, sending at 12.0 and finishing at 12.8 gives
            // 0.8 seconds.
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            //post超时时间
            yield return wr.SendWebRequest();

            // With a null callback the request is still sent and the result is simply discarded.
            if (callback != null)
            {
                callback(result.Init(wr, Time.timeSinceLevelLoad - timeSinceLevelLoad));
            }
        }
    }

    private IEnumerator WaitForPostResult(Request request)
    {
        // Waiting until the end of the current frame gives the caller time to finish configuring
        // the returned Request.
        yield return new WaitForEndOfFrame();
        using (var wr = new UnityWebRequest(request.url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(request.postData)))
        {
            wr.timeout = request.timeout;
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            yield return wr.SendWebRequest();

            if (request.onResponse != null)
            {
                // onResponseParam is passed through unchanged as the second argument.
                request.onResponse(result.Init(wr, Time.timeSinceLevelLoad - timeSinceLevelLoad), request.onResponseParam);
            }
        }
    }


    //对WaitForPostResult的补充,可以添加其他附加参数
    private IEnumerator WaitForPostResult(string url, byte[] postData, System.Action<Response, System.Object> callback, System.Object param)
    {
        // Same flow as the first byte-array overload, except that param is forwarded untouched to
        // the callback.
        using (var wr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData)))
        {
            wr.timeout = Timeout;
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            yield return wr.SendWebRequest();

            if (callback != null)
            {
                callback(result.Init(wr, Time.timeSinceLevelLoad - timeSinceLevelLoad), param);
            }
        }
    }

    private IEnumerator WaitForPostResult(string url, WWWForm form, System.Action<Response> callback)
    {
        using (var wr = UnityWebRequest.Post(url, form))
        {
            wr.timeout = Timeout;
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            yield return wr.SendWebRequest();

            if (callback != null)
            {
                callback(result.Init(wr, Time.timeSinceLevelLoad - timeSinceLevelLoad));
            }
        }
    }

    private IEnumerator WaitForGetResult(string url, System.Action<Response> callback)
    {
        using (var wr = UnityWebRequest.Get(url))
        {
            //请求超过时间
            wr.timeout = Timeout;
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            yield return wr.SendWebRequest();

            if (callback != null)
            {
                callback(result.Init(wr, Time.timeSinceLevelLoad - timeSinceLevelLoad));
            }
        }
    }
}
