/*
 * Runs the lifecycle of the logic-layer singletons. Init calls InitLogic on the task, player-data,
 * player, conversation and filter singletons and sets up TaskEventManager; TickUpdate advances
 * only PlayerLogic; Release tears down in its own order. The callers shown call Init, then
 * TickUpdate each frame, then Release followed by ReleaseInstance.
 */
using UnityEngine;
using IxneLix.MetaGame;
using SelbeRix.Common;

namespace SelbeRix
{
    public class LogicMain : LogicSingleton<LogicMain>
    {
        private GameConfigManager m_ConfigManager;

        public void Init(GameObject looper)
        {
            LogicSingleton<TaskManager>.GetInstance().InitLogic();
            LogicSingleton<PlayerDataManager>.GetInstance().InitLogic();
            LogicSingleton<PlayerLogic>.GetInstance().InitLogic();
            LogicSingleton<ConversationManager>.GetInstance().InitLogic();
            LogicSingleton<IllegalCharFilter>.GetInstance().InitLogic();

            MonoBehaviourSingleton<TaskEventManager>.GetInstance().Init();
        }

        // 逻辑层的数据。统一在这里进行Update
        public void TickUpdate(GameObject looper)
        {
            LogicSingleton<PlayerLogic>.GetInstance().UpdateLogic();
        }

        public void Release()
        {
            MonoBehaviourSingleton<TaskEventManager>.GetInstance().OnReleaseSingleton();
            LogicSingleton<PlayerDataManager>.GetInstance().ReleaseLogic();
            LogicSingleton<PlayerLogic>.GetInstance().ReleaseLogic();
            LogicSingleton<TaskManager>.GetInstance().ReleaseLogic();
            LogicSingleton<ConversationManager>.GetInstance().ReleaseLogic();
        }

    }
}
