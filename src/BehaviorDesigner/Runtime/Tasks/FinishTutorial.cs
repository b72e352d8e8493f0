/*
 * Sets the global tutorial state to None when started and succeeds on its first update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class FinishTutorial : PersistentAction
    {
        public override void OnStartAction()
        {
            SelbeRix.GameManager.TutorialState = SelbeRix.eTutorialState.None;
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
