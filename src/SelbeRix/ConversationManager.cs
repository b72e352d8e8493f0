/*
 * Loads dialog reference nodes from the "DialogRefGraph" resource into a map keyed by reference
 * id, then opens the "p_conversationPanel" UI panel either for a known id or when the
 * StartConversation client event fires. InitLogic has to run before either path works, because it
 * fills the map and registers the event handler. It also holds a task tip panel that PopupTaskTip
 * passes task lists to once SetTaskTipPanel has supplied it.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using TaskLogic;
using UnityEngine;
using PT.PBWhiteBoardCommon;
using System.Collections.Generic;


namespace SelbeRix
{
    public class ConversationManager : LogicSingleton<ConversationManager>
    {
        /// <summary>
        /// Keyed by each node's _refId; if two nodes share an id, the first one in the graph is
        /// kept.
        /// </summary>
        private Dictionary<int, DialogRefNode> _dialogRefNodeDic = new Dictionary<int, DialogRefNode>();

        public override void InitLogic()
        {
            DialogRefGraph dialogRefGraph = Resources.Load<DialogRefGraph>("DialogRefGraph");
            // When the resource is missing, the map stays empty and StartConversation(int) does
            // nothing, but the event handler is still registered.
            if (dialogRefGraph != null)
            {
                foreach (DialogRefNode node in dialogRefGraph.nodes)
                {
                    if (!_dialogRefNodeDic.ContainsKey(node._refId))
                    {
                        _dialogRefNodeDic.Add(node._refId, node);
                    }
                }
            }
            MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent((int)EClientEvent.StartConversation, new ClientEventManager.EventDelegate(StartConversation));
        }

        public void StartConversation(int id)
        {
            if (_dialogRefNodeDic.ContainsKey(id))
            {
                DialogNode node = _dialogRefNodeDic[id];
                string panelName = "p_conversationPanel";
                LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel(panelName, node);
            }
        }

        /// <summary>
        /// The event must carry the task id as parameter 0 and the dialog as parameter 1. Unlike
        /// the int overload, this path passes a ConversationUIPanelData to the panel. If parameter
        /// 1 is not a TaskLogic.DialogNode, m_DialogData ends up null.
        /// </summary>
        private void StartConversation(ClientEvent eve)
        {
            int taskId = eve.GetParameter<int>(0);
            object dialogObj = eve.GetParameter<object>(1);
            //解决需要有taskId的情况下，旧参数传递方式兼容问题
            ConversationUIPanelData conversationUIData = new ConversationUIPanelData();
            conversationUIData.m_TaskId = taskId;
            conversationUIData.m_DialogData = dialogObj as TaskLogic.DialogNode;

            string panelName = "p_conversationPanel";
            LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel(panelName, conversationUIData);
        }
        private TaskTipUIPanel m_TaskTipUiPanel;
        public void SetTaskTipPanel(TaskTipUIPanel panel)
        {
            m_TaskTipUiPanel = panel;
        }
        public void PopupTaskTip(List<TaskNode> taskNodes)
        {
            // Does nothing until SetTaskTipPanel has been called with a panel.
            if (null == m_TaskTipUiPanel || taskNodes == null)
            {
                return;
            }
            m_TaskTipUiPanel.PushTaskTip(taskNodes);
        }
    }
}
