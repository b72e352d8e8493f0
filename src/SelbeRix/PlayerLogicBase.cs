/*
 * Base for per-feature player logic. LoadData stores the shared profile, then calls OnLoadData,
 * then RegisterMessages, so handlers are registered only after data is loaded. SaveData just runs
 * OnSaveData. The two protected helpers register and send through the GameMessageManager
 * singleton, with sends defaulting to CODE_Success.
 */
using SelbeRix.Config;

using SelbeRix.Common;

namespace SelbeRix
{
    public abstract class PlayerLogicBase
    {
        public void LoadData(PBPlayerProfile pb)
        {
            this.m_PlayerData = pb;
            this.OnLoadData();
            this.RegisterMessages();
        }

        public void SaveData()
        {
            this.OnSaveData();
        }

        protected PBPlayerProfile m_PlayerData;

        protected abstract void OnLoadData();

        protected abstract void OnSaveData();

        protected abstract void RegisterMessages();

        protected void MsgRegister<T>(EMessageId msgId, GameMessageManager.ProtobufMessageDelegate<T> callback) where T : class
        {
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().RegisterHandler<T>(msgId, callback);
        }

        protected void DoSendMessage<T>(
            EMessageId msgId,
            T msg,
            EMessageCode code = SelbeRix.Config.EMessageCode.CODE_Success
            ) where T : class
        {
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().SendMessage<T>
                (msgId, msg, code);
        }
    }
}
