/*
 * Opens the permit panel for PermitId and keeps the task running until a FinishPermit client event
 * arrives. The event handler only sets a flag, which OnUpdateAction polls.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class ConstructionPermit : PersistentAction
    {
        public SharedInt PermitId;
        private bool end;
        public override void OnStartAction()
        {
            // Cleared on every start, so a rerun waits for a fresh FinishPermit event.
            end = false;
            // The handler is registered before the panel opens.
            ClientEventManager.GetInstance().RegisterEvent((ushort)SelbeRix.EClientEventID.FinishPermit, FinishSign);
            UIManager.GetInstance().OpenUI("p_permitPanel", 0, PermitId.Value);
        }

        public override TaskStatus OnUpdateAction()
        {
            if(end == true)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public void FinishSign(ClientEvent evt)
        {
            end = true;
        }
        public override void PreExport()
        {
        }
    }
}
