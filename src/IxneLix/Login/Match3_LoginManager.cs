/*
 * Runs a browser sign-in. LoginManager opens the system browser at an authorization URL on the
 * update host, while a LoopbackServer waits on a background thread for the browser's redirect to a
 * local HTTP address and takes the code query value from it. The coroutine yields the
 * LoopbackServer until its worker clears m_KeepWaiting. It then exchanges the code for a JSON
 * token, and posts that token with the device id to a manager address. A reply with code 200
 * becomes an M3LoginToken, which is handed to HttpMessageClient for later requests.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using MiniJSON;
using SelbeRix.Config;
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Common.Match3;


// Download usings.
using System.Net;
using System.Collections;
using UnityEngine.Networking;
using System.Threading;

namespace IxneLix.Login
{
    /// <summary>
    /// Lets a Unity coroutine wait for one loopback HTTP request. The constructor starts listening
    /// at once, and MoveNext returns true until the worker thread has answered a request, so
    /// yielding this object parks the coroutine until then.
    /// </summary>
    public class LoopbackServer : IEnumerator
    {
        public LoopbackServer(string[] addressPrefix)
        {
            // Set before the thread starts, so the first MoveNext cannot see false before any
            // request has arrived.
            m_KeepWaiting = true;
            StartlistenerThread(addressPrefix);
        }

        public object Current
        {
            get
            {
                // The coroutine only needs MoveNext to tell it when to continue, so no value is
                // exposed.
                return null;
            }
        }

        bool IEnumerator.MoveNext()
        {
            return m_KeepWaiting;
        }

        void IEnumerator.Reset()
        {
            // Only the worker thread is stopped; no other field is reset.
            if (m_WorkingThread == null)
                return;
            m_WorkingThread.Abort();
        }

        /// <summary>
        /// Null until the worker has handled a request, and also null when that request had no code
        /// parameter.
        /// </summary>
        public string GetAuthCode()
        {
            return m_Code;
        }

        private void StartlistenerThread(string[] addressPrefix)
        {
            // HttpListener needs each prefix to end in "/", as the redirect address from
            // LoginManager does. Start throws if the address cannot be taken.
            m_Listener = new HttpListener();
            foreach (var item in addressPrefix)
            {
                m_Listener.Prefixes.Add(item);
            }

            m_Listener.Start();
            // The blocking wait runs on its own thread so the Unity main thread keeps running
            // frames during the browser sign-in.
            m_WorkingThread = new Thread(LoopWork);
            m_WorkingThread.Start();
        }

        private void LoopWork()
        {
            // Cleared first, so the loop below waits for this listener's callback and not for a
            // result left in the static field by an earlier request.
            m_IAsyncResult = null;
            var asynResult = m_Listener.BeginGetContext(ListenerCallbackAsync, m_Listener);
            // The wait handle can be signalled before the callback has stored the result, so the
            // loop polls every 10 ms until ListenerCallbackAsync has run.
            asynResult.AsyncWaitHandle.WaitOne();
            while (m_IAsyncResult == null)
            {
                Thread.Sleep(10);
            }

            m_Code = GetResultFromListener(m_IAsyncResult);

            m_Listener.Close();
            m_Listener = null;
            // Cleared last, after the code is stored, so the coroutine resuming on its next
            // MoveNext reads a filled-in code.
            m_KeepWaiting = false;
        }

        /// <summary>
        /// Same steps as LoopWork, but on the calling thread, which blocks until one request
        /// arrives. Errors are written to the console and rethrown.
        /// </summary>
        public static string NonblockingListener(string[] prefixes)
        {
            try
            {
                var listener = new HttpListener();
                foreach (var item in prefixes)
                    listener.Prefixes.Add(item);
                listener.Start();
                var asynResult = listener.BeginGetContext(ListenerCallbackAsync, listener);
                asynResult.AsyncWaitHandle.WaitOne();
                while (m_IAsyncResult == null)
                {
                    Thread.Sleep(10);
                }
                var code = GetResultFromListener(m_IAsyncResult);

                listener.Close();
                return code;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Static, so it is shared by every LoopbackServer and by NonblockingListener.
        /// </summary>
        private static IAsyncResult m_IAsyncResult;
        public static void ListenerCallbackAsync(IAsyncResult result)
        {
            m_IAsyncResult = result;
        }

        /// <summary>
        /// Completes the accept begun by BeginGetContext, using the listener passed as async state.
        /// It reads the code and state query values (null when absent), logs state, and answers
        /// with a fixed HTML page so the browser tab shows the sign-in finished.
        /// </summary>
        public static string GetResultFromListener(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            HttpListenerContext context = listener.EndGetContext(result);
            HttpListenerRequest request = context.Request;

            string code = request.QueryString.Get("code");
            string returnedState = request.QueryString.Get("state");
            DebugWrapper.GetInstance().Log(returnedState);

            HttpListenerResponse response = context.Response;
            string responseString = "<HTML><BODY>Login Success! Please return to the game editor!</BODY></HTML>";
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
            // Setting the length before writing sends a Content-Length header; closing the stream
            // completes the response.
            response.ContentLength64 = buffer.Length;
            System.IO.Stream output = response.OutputStream;
            output.Write(buffer, 0, buffer.Length);
            output.Close();
            return code;
        }

        private Thread m_WorkingThread;
        private HttpListener m_Listener;
        private string m_Code;
        private bool m_KeepWaiting;
    }

    public class LoginManager : MonoBehaviourSingleton<LoginManager>
    {
        string m_ClietnId = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        string m_ClientSecret = "YOUR_CLIENT_SECRET";
        string m_Scope = "https://www.googleapis.com/auth/drive email openid profile";
        /// <summary>
        /// Must match the prefix given to LoopbackServer and the redirect_uri sent in both token
        /// steps, since the listener answers only on this address.
        /// </summary>
        string m_RedirectUrl = "http://localhost:25667/";
        int m_loopBackPort = 25667;

        // At app_root's update host.
        internal static string ServerAddr(string path) => new Uri(new Uri(SelbeRix.LogicSingleton<SelbeRix.Common.AppManifest>.GetInstance().GetUpdateControlAddr()), path).ToString();
        private static string m_AuthCodeAddr => ServerAddr("/o/oauth2/v2/auth");
        private static string m_AuthTokenAddr => ServerAddr("/oauth2/v4/token");
        private static string m_ManagerAddr => ServerAddr("/getGoogleDriveAPIBack");

        /// <summary>
        /// JsonUtility matches fields by name, so these must match the keys of the token reply.
        /// device_id is set locally before the token is forwarded.
        /// </summary>
        [Serializable]
        class GoogleToken
        {
            public string access_token;
            public string token_type;
            public int expires_in;
            public string refresh_token;
            public string id_token;
            public string device_id;
        }

        private GoogleToken m_GoogleToken;

        private M3LoginToken m_M3LoginToken;

        WWW m_HttpHandle;

        public M3LoginToken M3LoginToken
        {
            get
            {
                return m_M3LoginToken;
            }
        }

        /// <summary>
        /// Clears the user id in HttpMessageClient, then stops every coroutine on this object, such
        /// as an earlier sign-in, before starting a new one.
        /// </summary>
        public void StartLoginGoogle()
        {
            var msgClient = HttpMessageClient.GetInstance();
            msgClient.SetLoginToken(null);
            StopAllCoroutines();
            StartCoroutine(BeginAuthCode());
        }

        public IEnumerator BeginAuthCode()
        {
            m_loopBackPort++;
            var loopBackPort = m_loopBackPort;
            // Only the scope is escaped, which turns its spaces into %20; the redirect address and
            // client id go in as they are. The fixed state value is only logged by the listener.
            string authUrl = string.Format(m_AuthCodeAddr + "?scope={0}&response_type=code&state=match3test&redirect_uri={1}&client_id={2}",
                Uri.EscapeUriString(m_Scope), m_RedirectUrl, m_ClietnId);
            Application.OpenURL(authUrl);
            var lb = new LoopbackServer(new string[] { m_RedirectUrl });
            // Unity runs a yielded enumerator as a nested coroutine, calling MoveNext each frame
            // until the worker clears its flag.
            yield return lb;
            string code = lb.GetAuthCode();
            yield return BeginAuthToken(code);
        }

        public IEnumerator BeginAuthToken(string code)
        {
            string redirectUri = Uri.EscapeUriString(m_RedirectUrl);
            //2.  Exchanging  code  for  access  and  refresh  tokens
            var form = new WWWForm();
            form.AddField("code", code);
            form.AddField("client_id", m_ClietnId);
            form.AddField("grant_type", "authorization_code");
            form.AddField("redirect_uri", redirectUri);
            form.AddField("client_secret", m_ClientSecret);
            m_HttpHandle = new WWW(m_AuthTokenAddr, form);
            yield return m_HttpHandle;
            // Reset so a token from an earlier sign-in is not reused when this reply fails to
            // parse.
            m_GoogleToken = null;
            try
            {
                m_GoogleToken = JsonUtility.FromJson<GoogleToken>(m_HttpHandle.text);
            }
            catch (Exception ex)
            {
                DebugWrapper.GetInstance().Log(ex);
            }
            // A reply without access_token stops here, and the cleared user id stays in
            // HttpMessageClient.
            if (m_GoogleToken == null || string.IsNullOrEmpty(m_GoogleToken.access_token))
            {
                m_HttpHandle.Dispose();
                yield break;
            }
            m_GoogleToken.device_id = SystemInfo.deviceUniqueIdentifier;

            // The token JSON, now with device_id, is the raw POST body. The first handle is
            // disposed only after its text has been read.
            WWW putSocket = new WWW(m_ManagerAddr, Encoding.UTF8.GetBytes(JsonUtility.ToJson(m_GoogleToken)));
            m_HttpHandle.Dispose();
            yield return putSocket;
            try
            {
                var dic = Json.Deserialize(putSocket.text) as IDictionary<string, object>;
                // MiniJSON gives numbers as long or double, hence ToString and int.Parse. A
                // missing key throws into the catch below, so SetLoginToken is skipped.
                var code1 = int.Parse(dic["code"].ToString());
                if (code1 != 200)
                    yield break; 
                m_M3LoginToken = new M3LoginToken();
                m_M3LoginToken.device_token = dic["md5Token"].ToString();
                m_M3LoginToken.timestamp = int.Parse(dic["timestamp"].ToString());

                var userMap = dic["user"] as IDictionary<string, object>;
                m_M3LoginToken.user = new M3LoginToken.User();
                m_M3LoginToken.user.id = int.Parse(userMap["id"].ToString());

                var msgClient = HttpMessageClient.GetInstance();
                // From here HttpMessageClient sends these credentials with each request.
                msgClient.SetLoginToken(m_M3LoginToken);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            yield break;
        }
    }
}
