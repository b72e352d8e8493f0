using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Common.ClientEvents
{
    /// <summary>
    /// The game's event bus. Listeners register a handler under an id; a push reaches every
    /// handler under that id, at once or from Update after a delay. Ids of any enum are taken by
    /// value, so pushers and listeners may name one id differently.
    /// </summary>
    public class ClientEventManager : MonoBehaviourSingleton<ClientEventManager>
    {
        public delegate void EventDelegate(ClientEvent evt);

        private class DelayedEvent
        {
            public ClientEvent Event;
            public float LeftTime;
        }

        private readonly Dictionary<int, List<EventDelegate>> m_Handlers = new Dictionary<int, List<EventDelegate>>();
        private readonly List<DelayedEvent> m_Delayed = new List<DelayedEvent>();

        /// <summary>
        /// The same handler registered twice under one id is kept once.
        /// </summary>
        public void RegisterEvent(int id, EventDelegate handler)
        {
            if (handler == null)
            {
                return;
            }
            List<EventDelegate> list;
            if (!m_Handlers.TryGetValue(id, out list))
            {
                list = new List<EventDelegate>();
                m_Handlers.Add(id, list);
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void RegisterEvent(uint id, EventDelegate handler)
        {
            RegisterEvent((int)id, handler);
        }

        public void RegisterEvent<E>(E id, EventDelegate handler) where E : struct, Enum
        {
            RegisterEvent(Convert.ToInt32(id), handler);
        }

        /// <summary>
        /// With clearEmpty the id is dropped once its last handler is gone.
        /// </summary>
        public void UnRegisterEvent(int id, EventDelegate handler, bool clearEmpty = false)
        {
            List<EventDelegate> list;
            if (!m_Handlers.TryGetValue(id, out list))
            {
                return;
            }
            list.Remove(handler);
            if (clearEmpty && list.Count == 0)
            {
                m_Handlers.Remove(id);
            }
        }

        public void UnRegisterEvent(uint id, EventDelegate handler, bool clearEmpty = false)
        {
            UnRegisterEvent((int)id, handler, clearEmpty);
        }

        public void UnRegisterEvent<E>(E id, EventDelegate handler, bool clearEmpty = false) where E : struct, Enum
        {
            UnRegisterEvent(Convert.ToInt32(id), handler, clearEmpty);
        }

        /// <summary>
        /// fDelay true: the handlers run now. false: they run from Update once delay seconds have
        /// passed (the next Update for 0).
        /// </summary>
        public void PushEvent(int id, bool fDelay = true, float delay = 0f, params object[] args)
        {
            ClientEvent evt = new ClientEvent(id, args);
            if (fDelay)
            {
                Dispatch(evt);
            }
            else
            {
                m_Delayed.Add(new DelayedEvent { Event = evt, LeftTime = delay });
            }
        }

        public void PushEvent<E>(E id, bool fDelay = true, float delay = 0f, params object[] args) where E : struct, Enum
        {
            PushEvent(Convert.ToInt32(id), fDelay, delay, args);
        }

        /// <summary>
        /// The level editor counts chips by listening under the chip id itself.
        /// </summary>
        public void PushEvent4ChipId(uint chipId, bool fDelay = true, float delay = 0f, params object[] args)
        {
            PushEvent((int)chipId, fDelay, delay, args);
        }

        private void Dispatch(ClientEvent evt)
        {
            List<EventDelegate> list;
            if (!m_Handlers.TryGetValue(evt.EventId, out list) || list.Count == 0)
            {
                return;
            }
            // A copy, so handlers may register or unregister while the event is delivered.
            EventDelegate[] handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                try
                {
                    handlers[i](evt);
                }
                catch (Exception e)
                {
                    DebugWrapper.GetInstance().LogError(string.Format("event {0}: {1}", evt.EventId, e));
                }
            }
        }

        private void Update()
        {
            if (m_Delayed.Count == 0)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            List<ClientEvent> due = null;
            for (int i = 0; i < m_Delayed.Count; i++)
            {
                m_Delayed[i].LeftTime -= deltaTime;
                if (m_Delayed[i].LeftTime <= 0f)
                {
                    (due ?? (due = new List<ClientEvent>())).Add(m_Delayed[i].Event);
                    m_Delayed.RemoveAt(i--);
                }
            }
            if (due != null)
            {
                for (int i = 0; i < due.Count; i++)
                {
                    Dispatch(due[i]);
                }
            }
        }
    }
}
