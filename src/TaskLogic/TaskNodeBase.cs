/*
 * Base for task-side nodes: CreateDataNode passes a data id, 0 by default, to an overridable hook
 * that stores it and names the node. Overrides call the base first, so the id and name are set
 * before subclass data is built.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;

namespace TaskLogic
{
    [CreateNodeMenu("")]
    public class TaskNodeBase : Node
    {
        [HideInInspector]
        public int m_DataId = 0;

        public TaskNodeBase()
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        public void CreateDataNode(int dataId = 0)
        {
            OnCreateDataNode(dataId);
        }

        protected virtual void OnCreateDataNode(int dataId) 
        {
            m_DataId = dataId;
            // For example, a QuestNode created with id 12 is named "QuestNode.12".
            name = string.Format("{0}.{1}", GetType().Name, dataId);
        }
    }
}
