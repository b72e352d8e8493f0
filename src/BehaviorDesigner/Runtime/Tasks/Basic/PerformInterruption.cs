/*
 * Task that, in one update, tells each listed Interrupt task to stop with Success or Failure, as
 * chosen by interruptSuccess, and then succeeds itself.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic
{
    [TaskDescription("Perform the actual interruption. This will immediately stop the specified tasks from running and will return success or failure depending on the value of interrupt success.")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=17")]
    [TaskIcon("{SkinColor}PerformInterruptionIcon.png")]
    public class PerformInterruption : Action
    {
        [Tooltip("The list of tasks to interrupt. Can be any number of tasks")]
        public Interrupt[] interruptTasks;
        [Tooltip("When we interrupt the task should we return a task status of success?")]
        public SharedBool interruptSuccess;

        public override TaskStatus OnUpdate()
        {
            // Every listed task gets the same status; interruptTasks must be assigned before an
            // update, since OnReset sets it to null.
            for (int i = 0; i < interruptTasks.Length; ++i) {
                interruptTasks[i].DoInterrupt(interruptSuccess.Value ? TaskStatus.Success : TaskStatus.Failure);
            }
            // Success is returned whatever interruptSuccess holds; that flag only decides what the
            // interrupted tasks report.
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            interruptTasks = null;
            interruptSuccess = false;
        }
    }
}
