/*
 * Opens the focus panel when started and succeeds on the first update without waiting on the
 * panel. It carries no TaskCategory attribute, unlike the other tasks here.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class GameEnd : PersistentAction
    {
        public override void OnStartAction()
        {
            UIManager.GetInstance().OpenUI("p_focusPanel");
        }

        public override TaskStatus OnUpdateAction()
        {
            return TaskStatus.Success;
        }

        public override void PreExport()
        {
        }
    }
}
