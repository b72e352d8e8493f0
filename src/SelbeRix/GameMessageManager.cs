/*
 * An in-process message dispatcher keyed by message id. Each id holds one handler, wrapped so its
 * exceptions are logged as warnings, and SendMessage calls the stored handler synchronously with
 * the payload and code. SendRequestFor registers a reply handler at sendId + 0x1000 and then
 * sends. Registering again for an id replaces the earlier handler.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Network;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix
{
    public class GameMessageManager : MonoBehaviourSingleton<GameMessageManager>
    {
        public delegate void GameMessageDelegate(object pb, EMessageCode code);
        public delegate void ProtobufMessageDelegate<T>(T pb, EMessageCode code);

        /// <summary>
        /// Keyed by the int value of EMessageId, with one delegate per id.
        /// </summary>
        Dictionary<int, GameMessageDelegate> m_MsgCallbacks = new Dictionary<int, GameMessageDelegate>();
        private PBMessageEmpty m_Empty = new PBMessageEmpty();

        public void RegisterHandler<T>(EMessageId msgId, ProtobufMessageDelegate<T> callback) where T : class
        {
            EMessageId msgid1 = msgId;
            // The wrapper casts with as T, so a payload of another type reaches the callback as
            // null.
            GameMessageDelegate gameMessageDelegate = (object pb, EMessageCode code) =>
            {
                try
                {
                    callback(pb as T, code);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarningFormat("MSG[{0}] callback error. {1}", msgid1, e);
                }
            };
            // With a null callback nothing is registered, and any existing handler for the id
            // stays.
            if (callback == null)
                return;
            Register(msgId, gameMessageDelegate);
        }

        public void UnRegisterHandler(EMessageId msgId)
        {
            if (m_MsgCallbacks.ContainsKey((int)msgId))
                m_MsgCallbacks.Remove((int)msgId);
            else
            {
                DebugWrapper.GetInstance().LogFormat("UnRegisted msg : [{0}]", msgId);
            }
        }

        void Register(EMessageId msgId, GameMessageDelegate func)
        {
            if (func == null)
                return;

            if (m_MsgCallbacks.ContainsKey((int)msgId))
            {
                DebugWrapper.GetInstance().LogFormat("Repeated register for [{0}]", msgId);
            }
            // Replaces any earlier handler; the log line is the only sign of it.
            m_MsgCallbacks[(int)msgId] = func;
        }
        
        public void SendMessage<T>(EMessageId msgId, T pb, EMessageCode code = EMessageCode.CODE_Success) where T : class
        {
            GameMessageDelegate func;
            if (!m_MsgCallbacks.TryGetValue((int)msgId, out func))
            {
                Debug.LogWarningFormat("Unregistered message for {0}", msgId);
                return;
            }
            if (func == null)
            {
                Debug.LogWarningFormat("null callback for {0}", msgId);
                return;
            }
            // The handler runs synchronously, before SendMessage returns.
            func(pb, code);
        }


        public void SendRequestFor<TSend, TRecv>(EMessageId sendId, TSend request, ProtobufMessageDelegate<TRecv> callback) where TRecv: class where TSend: class
        {
            // A sendId of 0x0010 gives a reply id of 0x1010. The handler stays registered until
            // UnRegisterHandler or a later registration for the same id.
            EMessageId recvId = sendId + 0x1000;
            this.RegisterHandler<TRecv>(recvId, callback);
            // The reply handler is registered before sending, so a reply delivered during
            // SendMessage finds it.
            SendMessage<TSend>(sendId, request, EMessageCode.CODE_Success);
        }
    }
}
