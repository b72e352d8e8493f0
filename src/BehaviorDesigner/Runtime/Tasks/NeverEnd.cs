/*
 * A placeholder action that does nothing on awake or start and returns Running on every update, so
 * it never finishes on its own.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class NeverEnd : PersistentAction
    {
        public override void OnAwake()
        {

        }

        public override void OnStartAction()
        {

        }

        public override TaskStatus OnUpdateAction()
        {
            return TaskStatus.Running;
        }

        public override void PreExport()
        {

        }
    } 
}
