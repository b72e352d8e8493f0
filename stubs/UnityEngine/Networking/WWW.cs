// Stand-in for Unity's WWW: a GET, or a POST of a form or bytes, run as a UnityWebRequest; yield on it to wait.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null)) { }

        public WWW(string url, WWWForm form) : this(UnityWebRequest.Post(url, form)) { }

        public WWW(string url, byte[] postData)
            : this(new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" })) { }

        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }

        public string url { get { return request.url; } }
        public bool isDone { get { return request.isDone; } }
        public float progress { get { return request.downloadProgress; } }
        public string error { get { return !request.isDone ? null : request.error; } }
        public byte[] bytes { get { return request.isDone ? request.downloadHandler.data : new byte[0]; } }
        public string text { get { return request.isDone ? request.downloadHandler.text : ""; } }
        public Texture2D texture { get { return DownloadHandlerTexture.Decode(bytes); } }
        public override bool keepWaiting { get { return !request.isDone; } }

        public void Dispose() { request.Dispose(); }
    }
}
