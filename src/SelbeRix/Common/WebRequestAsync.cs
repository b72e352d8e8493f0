/*
 * Runs HTTP requests as coroutines on one singleton MonoBehaviour and hands the results to
 * callbacks. Each public method starts a Run coroutine and returns its Coroutine handle:
 * CancelRequest stops one request, CancelAllRequest stops every coroutine on this component, and a
 * stopped request never calls back. Every request uses the same timeout. Most requests pass
 * through CheckResponseError, which logs failures, but textures and audio do not. What a callback
 * receives on failure depends on the method: the raw request, an empty string, null or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using ICSharpCode.SharpZipLib.Zip;

using LuaInterface;

namespace SelbeRix.Common
{
    public class WebRequestAsync : MonoBehaviourSingleton<WebRequestAsync>
    {
        /// <summary>
        /// UnityWebRequest.timeout is measured in seconds.
        /// </summary>
        public const int DefaultTimeout = 30;

        public WebRequestAsync()
        {

        }

        public void CancelAllRequest()
        {
            StopAllCoroutines();
        }

        public void CancelRequest(Coroutine co)
        {
            StopCoroutine(co);
        }

        public Coroutine Get(string url, System.Action<UnityWebRequest> callback)
        {
            return StartCoroutine(RunGet(url, callback));
        }

        /// <summary>
        /// Chains onto GetText without returning its handle, so only CancelAllRequest can stop it.
        /// The class constraint lets null signal a failed parse.
        /// </summary>
        public void GetJson<T> (string url, System.Action<T> callback)
            where T : class
        {
            GetText(url, (s)=>{
                try
                {
                    var data = JsonUtility.FromJson<T>(s);
                    callback(data);
                }
                catch(Exception e)
                {
                    DebugWrapper.GetInstance().LogWarning(e);
                    callback(null);
                }
            });
        }

        public Coroutine GetText(string url, System.Action<string> callback)
        {
            return StartCoroutine(RunGetText(url, callback));
        }

        public Coroutine DownloadFile(string srcUrl, string destPath, System.Action<UnityWebRequest> callback)
        {
            return StartCoroutine(RunDownloadFile(srcUrl, destPath, callback));
        }

        public Coroutine GetTexture(string url, System.Action<Texture2D> callback)
        {
            return StartCoroutine(RunGetTexture(url, callback));
        }

        public Coroutine GetAssetBundle(string url, System.Action<AssetBundle> callback)
        {
            return StartCoroutine(RunGetAssetBundle(url, callback));
        }

        public Coroutine GetAudioClip(string url, System.Action<AudioClip> callback, AudioType audioType = AudioType.UNKNOWN)
        {
            return StartCoroutine(RunGetAudioClip(url, callback, audioType));
        }

        public Coroutine Post(string url, List<IMultipartFormSection> formSections, System.Action<UnityWebRequest> callback)
        {
            return StartCoroutine(RunPost(url, formSections, callback));
        }

        public Coroutine Put(string url, byte[] contents, System.Action<bool> actionResult)
        {
            return StartCoroutine(RunPut(url, contents, actionResult, string.Empty));
        }

        /// <summary>
        /// The callback gets the request even when it failed, so the caller must inspect its error
        /// state itself.
        /// </summary>
        IEnumerator RunGet(string url, System.Action<UnityWebRequest> callback)
        {
            var req = UnityWebRequest.Get(url);
            req.timeout = DefaultTimeout;
            var op = req.SendWebRequest();
            yield return op;
            CheckResponseError(req);

            if (callback != null)
            {
                callback(req);
            }
        }

        /// <summary>
        /// The request is still sent when callback is null. An empty string stands for failure,
        /// which cannot be told apart from an empty successful body.
        /// </summary>
        IEnumerator RunGetText(string url, System.Action<string> callback)
        {
            var req = UnityWebRequest.Get(url);
            req.timeout = DefaultTimeout;
            var op = req.SendWebRequest();
            yield return op;
            if (callback != null)
            {
                if (CheckResponseError(req))
                {
                    callback(string.Empty);
                    yield break;
                }
                callback(req.downloadHandler.text);
            }
        }

        IEnumerator RunDownloadFile(string srcUrl, string destPath, System.Action<UnityWebRequest> callback)
        {
            // DownloadHandlerFile streams the body straight to destPath instead of keeping it in
            // memory.
            var req = new UnityWebRequest(srcUrl, UnityWebRequest.kHttpVerbGET, new DownloadHandlerFile(destPath), null);
            req.timeout = DefaultTimeout;
            yield return req.SendWebRequest();
            CheckResponseError(req);

            if (callback != null)
            {
                callback(req);
            }
        }

        IEnumerator RunGetTexture(string url, System.Action<Texture2D> callback)
        {
            // The using block disposes the request after the callback returns, so the texture is
            // pulled out before that.
            using (var req = UnityWebRequestTexture.GetTexture(url))
            {
                req.timeout = DefaultTimeout;
                yield return req.SendWebRequest();
                Texture2D texture = null;
                try
                {
                    // There is no CheckResponseError here; any failure to get the content is
                    // logged, and the callback receives null.
                    texture = DownloadHandlerTexture.GetContent(req);
                }
                catch (Exception e)
                {
                    DebugWrapper.GetInstance().LogError(e);
                }
                if (callback != null)
                {
                    callback(texture);
                }
            }
        }
        IEnumerator RunGetAudioClip(string url, System.Action<AudioClip> callback, AudioType audioType = AudioType.UNKNOWN)
        {
            using (var req = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
            {
                req.timeout = DefaultTimeout;
                yield return req.SendWebRequest();
                AudioClip clip = null;
                try
                {
                    // As with textures, failure is detected only through the exception from
                    // GetContent, and the callback then receives a null clip.
                    clip = DownloadHandlerAudioClip.GetContent(req);
                }
                catch (Exception e)
                {
                    DebugWrapper.GetInstance().LogError(e);
                }
                if (callback != null)
                {
                    callback(clip);
                }
            }
        }

        IEnumerator RunGetAssetBundle(string url, System.Action<AssetBundle> callback)
        {
            var req = new UnityWebRequest(url);
            // A CRC of 0 skips the bundle's checksum check.
            var handler = new DownloadHandlerAssetBundle(req.url, 0);
            req.timeout = DefaultTimeout;
            req.downloadHandler = handler;
            yield return req.SendWebRequest();
            // On a network or HTTP error, the callback receives null instead of a bundle.
            if (CheckResponseError(req))
            {
                if (callback != null)
                {
                    callback(null);
                }
                yield break;
            }

            if (callback != null)
            {
                callback(handler.assetBundle);
            }
        }

        IEnumerator RunPost(string url, List<IMultipartFormSection> formSections, System.Action<UnityWebRequest> callback)
        {
            
            // Sends the sections as a multipart form body.
            var req = UnityWebRequest.Post(url, formSections);
            req.timeout = DefaultTimeout;
            yield return req.SendWebRequest();
            CheckResponseError(req);

            if (callback != null)
            {
                callback(req);
            }

        }

        IEnumerator RunPut(string url, byte[] contents, System.Action<bool> callback, string contentType = "application/octet-stream")
        {
            var req = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPUT);
            req.timeout = DefaultTimeout;
            UploadHandler uploader = new UploadHandlerRaw(contents);
            // Put passes string.Empty, so the octet-stream default applies only when RunPut is
            // called without that argument.
            uploader.contentType = contentType;
            req.uploadHandler = uploader;

            yield return req.SendWebRequest();
            // CheckResponseError reports failure as true, so it is inverted to get a success flag.
            var success = !CheckResponseError(req);

            if (callback != null)
            {
                callback(success);
            }

        }

        /// <summary>
        /// Returns true for a transport failure such as no connection or a timeout, and for an HTTP
        /// error status. Both cases log the same message with the URL.
        /// </summary>
        public static bool CheckResponseError(UnityWebRequest request)
        {
            if (request.isNetworkError)
            {
                DebugWrapper.GetInstance().LogErrorFormat("Request error.[{0}] {1}", request.error, request.url);
                return true;
            }

            if (request.isHttpError)
            {
                DebugWrapper.GetInstance().LogErrorFormat("Request error.[{0}] {1}", request.error, request.url);
                return true;
            }
            return false;
        }


    }
}
