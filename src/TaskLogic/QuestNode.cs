/*
 * Quest task that, on creation, sets its type, trigger event and reward type on the new task
 * sheet. As a tip source it yields itself first and then the quests wired to its DirectOpenTasks
 * output.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;
using System.Collections.Generic;

namespace TaskLogic
{
    [NodeTint ("#CCCCFF")]
    [NodeWidth(340)]
    [CreateNodeMenu("Task/Create Quest（任务）")]
    public class QuestNode : TaskNode
    {
        public QuestNode()
        {
        }
        protected override void OnCreateDataNode(int dataId)
        {
            base.OnCreateDataNode(dataId);
            m_Data.task_type = ETaskType.Task_Quest;
            m_Data.event_code = ETriggerEvent.Event_SpendStar;
            m_Data.reward_type = EItemType.Item_ParentProgress;
        }

        protected override void FillTipTasks(ref List<TaskNode> tipTasks)
        {
            // The order is fixed: the quest itself comes before any quests it opens directly.
            tipTasks.Add(this);
            FillDirectOpenTasks(ref tipTasks);
        }
    };

}
