/*
 * A conditional that succeeds when the player's task logic reports the task with taskId as
 * complete and fails otherwise. The check is repeated on every OnUpdate.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using LitJson;
using SelbeRix.Common;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class JudgeTaskComplete : Conditional
    {
        [Tooltip("目标任务ID")]
        public SharedInt taskId;   
        public override TaskStatus OnUpdate()
        {
            return SelbeRix.PlayerLogic.GetInstance().TaskLogic.JudgeTaskComplete(taskId.Value) ? TaskStatus.Success : TaskStatus.Failure;
        }
        void Start()
        {
        
        }
    
        void Update()
        {
        
        }
    }
}
