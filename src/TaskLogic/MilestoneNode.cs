/*
 * Milestone task that, on creation, sets its type, trigger event and reward type on the new task
 * sheet. When it is reached through another task's m_NextTask, it offers only the quests wired to
 * its DirectOpenTasks output as tips, and not itself.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;
using System.Collections.Generic;

namespace TaskLogic
{
    [NodeTint ("#F193FD")]
    [NodeWidth(340)]
    [CreateNodeMenu("Task/Create Milestone（里程碑）")]
    public class MilestoneNode : TaskNode
    {
        public MilestoneNode()
        {
        }
        protected override void OnCreateDataNode(int dataId)
        {
            // Base creates m_Data first; these assignments need it to exist and overwrite its
            // defaults.
            base.OnCreateDataNode(dataId);
            m_Data.task_type = ETaskType.Task_Milestone;
            m_Data.event_code = ETriggerEvent.Event_TaskProgressPoint;
            m_Data.reward_type = EItemType.Item_Coin;         
        }

        protected override void FillTipTasks(ref List<TaskNode> tipTasks)
        {
            FillDirectOpenTasks(ref tipTasks);
        }
    }
}
