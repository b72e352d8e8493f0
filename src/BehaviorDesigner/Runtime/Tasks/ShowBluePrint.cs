/*
 * Persistent action that opens the blueprint panel in new-area mode and keeps running until client
 * event 1109 arrives. It then removes its listener and succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class ShowBluePrint : PersistentAction
    {
        private const int CloseBluePrintEventId = 1109;

        bool _end;

        public override void OnStartAction()
        {
            // Cleared on every start, so a rerun waits for a new event instead of finishing at
            // once.
            _end = false;
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_bluePrintPanel", UIBluePrint.EOpenType.NewArea);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(CloseBluePrintEventId, CloseBluePrint);
        }

        public void CloseBluePrint(ClientEvent evt)
        {
            _end = true;
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_end)
            {
                // The handler is unregistered on the finishing update, before Success is reported,
                // so later close events no longer reach this task.
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(CloseBluePrintEventId, CloseBluePrint, true);
                return TaskStatus.Success;
            }
            else
                return TaskStatus.Running;
        }

        public override void PreExport()
        {
            
        }
    }
}
