/*
 * Sends editor requests to the server and routes the replies to callbacks. Each request body is
 * serialized with protobuf-net and wrapped in a PBHttpMessage header carrying the message id,
 * session number and user id. That header is posted as a form together with the stored login
 * credentials. The reply is parsed as a PBHttpMessage and passed to the callback registered for
 * its msg_id; a request with id N expects its reply under N + 4096. Credentials come from
 * LoginManager through SetLoginToken or from PlayerPrefs, and a request made without them starts a
 * sign-in and is dropped.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Config;
using IxneLix.Login;
using SelbeRix.Match3.Editor;

namespace SelbeRix.Common.Match3
{
    public class HttpMessageClient : MonoBehaviourSingleton<HttpMessageClient>
    {
        // The editor server sits beside the update server of app_root.
        private static string m_Url => LoginManager.ServerAddr("/editor");

        /// <summary>
        /// Zero means no credentials; HasToken and GetTokenNow test only this field.
        /// </summary>
        private int m_UserId;
        private int m_Timestamp;
        private string m_DeviceToken;
        /// <summary>
        /// Sent as session_id and incremented per request, so requests carry 0, 1, 2 and so on.
        /// </summary>
        private int m_SessionSeq = 0;
        private string m_AppId = "1001";
        private string m_ChannelId = "2001";

        public delegate void MemoryStreamDelegate(PBHttpMessage msg);
        public delegate void ProtoBufDelegate<T>(PBHttpMessage msgHeader, T pb);

        /// <summary>
        /// One callback per reply id. A callback stays registered after it runs and also serves
        /// later replies with the same id.
        /// </summary>
        private Dictionary<int, MemoryStreamDelegate> m_MsgCallbacks = new Dictionary<int, MemoryStreamDelegate>();

        /// <summary>
        /// Reused for every request; SendHttpRequest empties them first and copies their bytes out
        /// with ToArray.
        /// </summary>
        private MemoryStream m_DataHeader = new MemoryStream();
        private MemoryStream m_DataBody = new MemoryStream();
        private PBHttpMessage m_HttpMessage = new PBHttpMessage();

        private PBMessageEmpty m_Empty = new PBMessageEmpty();

        /// <summary>
        /// Null clears only the user id, leaving timestamp and device token as they were. A
        /// non-zero id is also saved to PlayerPrefs, so GetTokenNow can restore it in a later
        /// session.
        /// </summary>
        public void SetLoginToken(M3LoginToken token)
        {
            if (token == null)
            {
                m_UserId = 0;
                return;
            }
            m_UserId = token.user.id;
            m_Timestamp = token.timestamp;
            m_DeviceToken = token.device_token;

            if (m_UserId != 0)
            {
                PlayerPrefs.SetInt("token0", m_UserId);
                PlayerPrefs.SetInt("token1", m_Timestamp);
                PlayerPrefs.SetString("token2", m_DeviceToken);
                PlayerPrefs.Save();
            }
        }

        private bool HasToken()
        {
            return !(m_UserId == 0);
        }

        /// <summary>
        /// Loads saved credentials when present. If the id is still zero, it starts the sign-in and
        /// returns false, and the caller drops its request without retrying.
        /// </summary>
        private bool GetTokenNow()
        {
            if (PlayerPrefs.HasKey("token0"))
            {
                m_UserId = PlayerPrefs.GetInt("token0");
                m_Timestamp = PlayerPrefs.GetInt("token1");
                m_DeviceToken = PlayerPrefs.GetString("token2");
            }
            if (m_UserId != 0)
            {
                return true;
            }
            var login = LoginManager.GetInstance();
            login.StartLoginGoogle();
            return false;
        }

        private MemoryStream GetMemoryStream(byte[] data)
        {
            return new MemoryStream(data);
        }

        /// <summary>
        /// Wraps a typed callback that deserializes the reply body as T first. A body that fails to
        /// parse is logged and the callback skipped. Exceptions thrown by the callback are logged
        /// so they do not escape the response coroutine.
        /// </summary>
        public void Register<T>(EMessageId msgId, ProtoBufDelegate<T> callback) where T : class
        {
            if (callback == null)
                return;
            Register(msgId, (PBHttpMessage msg) =>
            {
                T pb;
                var stream = GetMemoryStream(msg.body);
                try
                {
                    pb = ProtoBuf.Serializer.Deserialize<T>(stream);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogWarningFormat("MSG[{0}] deserialize error. {1}", msgId, e);
                    return;
                }
                try
                {
                    callback(msg, pb);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogWarningFormat("MSG[{0}] callback error. {1}", msgId, e);
                }
            });
        }

        /// <summary>
        /// A second registration for the same id replaces the first and writes a log line.
        /// </summary>
        void Register(EMessageId msgId, MemoryStreamDelegate callback)
        {
            if (callback == null)
                return;
            if (m_MsgCallbacks.ContainsKey((int)msgId))
            {
                DebugWrapper.GetInstance().LogFormat("Repeated register for [{0}]", msgId);
            }
            m_MsgCallbacks[(int)msgId] = callback;
        }

        public void RequestForCalling<TSend, TRecv>(ProtoBufDelegate<TRecv> callback, EMessageId sendId, TSend request = null)
            where TSend : class where TRecv : class
        {
            if (!HasToken())
            {
                DebugWrapper.GetInstance().Log("Token invalid, try login");
                if (!GetTokenNow())
                {
                    return;
                }
            }
            // For a send id of 1 the callback is registered under 4097. Registration happens
            // before sending, so it is in place when the reply arrives.
            var recvId = sendId + 4096;
            this.Register(recvId, callback);
            this.SendHttpRequest(sendId, request);
        }

        public void RequestForCalling<TSend, TRecv>(EMessageId sendId, TSend request, ProtoBufDelegate<TRecv> callback)
            where TSend : class where TRecv : class
        {
            if (!HasToken())
            {
                DebugWrapper.GetInstance().Log("Token invalid, try login");
                if (!GetTokenNow())
                {
                    return;
                }
            }
            var recvId = sendId + 4096;
            this.Register(recvId, callback);
            this.SendHttpRequest(sendId, request);
        }

        public void SendHttpRequest(EMessageId msgId)
        {
            SendHttpRequest(msgId, m_Empty);
        }

        public void SendHttpRequest<T>(EMessageId msgId, T data) where T : class
        {
            m_DataBody.Seek(0, SeekOrigin.Begin);
            m_DataBody.SetLength(0);
            ProtoBuf.Serializer.Serialize(m_DataBody, data);

            m_HttpMessage.msg_id = (int)msgId;
            m_HttpMessage.session_id = m_SessionSeq++;
            m_HttpMessage.user_id = m_UserId;
            // ToArray copies the bytes, so the next request's reuse of m_DataBody leaves this
            // message unchanged.
            m_HttpMessage.body = m_DataBody.ToArray();
            m_DataHeader.Seek(0, SeekOrigin.Begin);
            m_DataHeader.SetLength(0);
            ProtoBuf.Serializer.Serialize(m_DataHeader, m_HttpMessage);

            WWWForm postForm = new WWWForm();
            postForm.AddField("appID", m_AppId);
            postForm.AddField("userID", m_UserId);
            postForm.AddField("channelID", m_ChannelId);
            postForm.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);
            postForm.AddField("timestamp", m_Timestamp);
            postForm.AddField("deviceToken", m_DeviceToken);
            // Only the serialized header is sent as binary, with the body inside it; the
            // credentials travel as plain form fields.
            postForm.AddBinaryData("head", m_DataHeader.ToArray());

            StartCoroutine(RoutineHttpRequest(postForm));
        }

        IEnumerator RoutineHttpRequest(WWWForm postForm)
        {
            WWW www = new WWW(m_Url, postForm);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                UnityEngine.Debug.LogWarningFormat("MSG[{0}] request error. {1}", www.url, www.error);
                yield break;
            }

            var header = new PBHttpMessage();
            try
            {
                header = ProtoBuf.Serializer.Deserialize<PBHttpMessage>(new MemoryStream(www.bytes));
                DebugWrapper.GetInstance().Log(UnityEngine.JsonUtility.ToJson(header));
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarningFormat("MSG[{0}] callback error. {1}", www.url, e);
                yield break;
            }
            // A non-zero ret_code is shown as a tip in hexadecimal: msg_id 4097 with ret_code 255
            // appears as [1001] and ff. The callback is not called.
            if (header.ret_code != 0)
            {
                var edUIMgr = EditorUIMgr.GetInstance();
                var msg = System.Convert.ToString(header.msg_id, 16);
                var code = System.Convert.ToString(header.ret_code, 16);
                edUIMgr.ShowTip(string.Format("[{0}] request failed code {1}", msg, code), true);
                yield break;
            }

            MemoryStreamDelegate func;
            // A reply with no registered callback is dropped without logging.
            if (!m_MsgCallbacks.TryGetValue(header.msg_id, out func))
            {
                yield break;
            }
            if (func == null)
                yield break;
            // The whole header is passed on, and typed callbacks deserialize its body themselves.
            func(header);
        }

        private void OnDestroy()
        {
            // Requests still in flight never reach their callbacks once their coroutines are
            // stopped.
            StopAllCoroutines();
        }
    } 
}
