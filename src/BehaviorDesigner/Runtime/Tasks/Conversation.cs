/*
 * Starts a dialog and waits for it to finish. OnStartAction subscribes to FinishConversation and
 * then pushes a start-conversation game event carrying this task's id and the dialog data.
 * OnUpdateAction succeeds once a finish event for this dialog has set _end. OnEnd removes the
 * handler.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class Conversation : PersistentAction
    {
        [Tooltip("对话内容")] public TaskLogic.DialogNode m_ConversationData;
        private bool _end;

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnAwake()
        {
            _end = false;
        }

        public override void OnStartAction()
        {
            // Subscribing before the start event is pushed means a finish event raised while the
            // push is handled still reaches this task.
            MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(
                (ushort) EClientEventID.FinishConversation, FinishConversation);
            
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Task_StartConversation, 
                true, 0, TaskId, m_ConversationData);
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_end)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(
                (ushort) EClientEventID.FinishConversation, FinishConversation);
        }

        public override void PreExport()
        {
        }


        public void FinishConversation(ClientEvent evt)
        {
            int talkId = evt.GetParameter<int>(0);
            // Finish events for other dialogs are ignored. For example, if this dialog's id is 12,
            // an event carrying 7 leaves the task running.
            if (talkId != m_ConversationData.GetDialogId())
                return;

            _end = true;
        }
    }
}
