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
            return TaskStatus.Running;
        }
        void Start()
        {
        
        }
    
        void Update()
        {
        
        }
    }
}
