namespace SelbeRix.Common.ClientEvents
{
    /// <summary>
    /// One pushed event: its id and the parameters the pusher passed.
    /// </summary>
    public class ClientEvent
    {
        public readonly int EventId;
        private readonly object[] m_Params;

        public ClientEvent(int eventId, object[] parameters)
        {
            EventId = eventId;
            m_Params = parameters;
        }

        /// <summary>
        /// A missing parameter, or one that is not a T, gives default(T); numbers and enums are
        /// converted to the asked type.
        /// </summary>
        public T GetParameter<T>(int index)
        {
            if (m_Params == null || index < 0 || index >= m_Params.Length)
            {
                return default(T);
            }
            object param = m_Params[index];
            if (param is T)
            {
                return (T)param;
            }
            System.Type type = typeof(T);
            if (param is System.IConvertible && (type.IsPrimitive || type.IsEnum))
            {
                return type.IsEnum ? (T)System.Enum.ToObject(type, param) : (T)System.Convert.ChangeType(param, type);
            }
            return default(T);
        }
    }
}
