/*
 * Places a scene behavior, given as a behavior-tree prefab, in the xNode task graph and keeps each
 * speech bubble's task list in step with the graph's connections. A BubbleWord is tied to one
 * output port by name. Connecting that port to a task's ActivePoint adds the task. Connecting it
 * to a task's m_TipNext lets that task add its related next tasks. Removing a connection or
 * validating the asset rebuilds the list from the port's current connections. GetValue and
 * GetTreeId both derive their result from the prefab's name.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;
using SelbeRix.Config;
using UnityEngine.Serialization;

namespace TaskLogic
{
    public class BubbleWord : ScriptableObject
    {
        public Sprite m_BubbleBox;
        public string m_Word;

        /// <summary>
        /// Name of the output port this bubble belongs to; GetBubbleWord looks bubbles up by this
        /// name.
        /// </summary>
        public string m_PortName;
        public List<TaskNode> m_TipTasks = new List<TaskNode>();
    }

    [CreateNodeMenu("Task/Create Behavior（场景行为）")]
    [NodeWidth(360)]
    [NodeTint("#FFEEFF")]
    public class BehaviorNode : TaskNodeBase
    {
        [Input(ShowBackingValue.Never, ConnectionType.Multiple)]
        public QuestNode ActivePonit;

        [HideInInspector]
        public List<string> m_Conversations;
        
        public GameObject m_BehaviorTree;
        
        [HideInInspector]
        public string m_BehaviorId;
        
        [HideInInspector]
        public List<BubbleWord> m_BubbleWords;
        
        protected override void OnCreateDataNode(int dataId)
        {
            base.OnCreateDataNode(dataId);

            m_Conversations = new List<string>();
            m_BubbleWords = new List<BubbleWord>();
            // The behavior id defaults to the data id as text.
            m_BehaviorId = dataId.ToString();
        }
        
        // GUI方法不能消除节点黑点
        public override object GetValue(NodePort port)
        {
            // Without a prefab the id falls back to "0". Output ports append their field name, so
            // a prefab named 1203 and a port Word1 give "1203Word1", while input ports return the
            // id alone.
            string behaviorId = "0";
            if (null != m_BehaviorTree)
            {
                behaviorId = m_BehaviorTree.name;
            }

            if (port.IsOutput)
            {
                return behaviorId + port.fieldName;
            }
            else
            {
                return behaviorId;
            }
        }

        public int GetTreeId()
        {
            int treeId = 0;
            if (null != m_BehaviorTree)
            {
                // The prefab name must be an integer string; otherwise int.Parse throws a
                // FormatException.
                treeId = int.Parse(m_BehaviorTree.name);
            }

            return treeId;
        }
        public override void OnCreateConnection(NodePort from, NodePort to)
        {
            // Calls where this node is not the source end are ignored.
            if (from.node != this)
                return;
            //连接话泡点
            TaskNode toNode = to.node as TaskNode;
            if (null == toNode)
            {
                return;
            }

            //找到对应的对话气泡数据
            BubbleWord bubble = GetBubbleWord(from.fieldName);
            if (null == bubble)
            {
                return;
            }

            if (to.fieldName == "ActivePoint")
            {
                bubble.m_TipTasks.Add(toNode);
            }
            else if (to.fieldName == "m_TipNext")
            {
                // Passed by ref, so the target task writes its related next tasks directly into
                // this bubble's list.
                toNode.FillNextRelateTasks(ref bubble.m_TipTasks);
            }
        }

        public override void OnRemoveConnection(NodePort port)
        {
            if (port.node != this)
                return;

            // Instead of removing one entry, the whole list is rebuilt from the connections that
            // remain.
            BubbleWord bubble = GetBubbleWord(port.fieldName);
            if (null == bubble)
            {
                return;
            }
            CheckDialogBubbleTip(bubble, port);
        }

        private BubbleWord GetBubbleWord(string portName)
        {
            // Linear search by port name; if two bubbles share a name, the first one wins.
            foreach (var word in m_BubbleWords)
            {
                if (word.m_PortName == portName)
                {
                    return word;
                }
            }

            return null;
        }


        /// <summary>
        /// 话泡点连接判断
        /// </summary>
        public void CheckDialogBubbleTip(BubbleWord bubble, NodePort port)
        {
            if (null == bubble)
                return;

            if (null == port)
            {
                // A null port is resolved from the bubble's own port name. If that port no longer
                // exists, the list is left as it was.
                port = GetPort(bubble.m_PortName);
                if (null == port)
                    return;
            }

            // Clearing first makes the list reflect only current connections. The two rules that
            // follow match OnCreateConnection.
            bubble.m_TipTasks.Clear();
            
            for (int j = 0; j < port.ConnectionCount; j++)
            {
                var connt = port.GetConnection(j);
                if (null == connt)
                    continue;
                var toNode = connt.node as TaskNode;
                if (null == toNode)
                    continue;

                if (connt.fieldName == "ActivePoint")
                {
                    bubble.m_TipTasks.Add(toNode);
                }
                else if (connt.fieldName == "m_TipNext")
                {
                    toNode.FillNextRelateTasks(ref bubble.m_TipTasks);
                }
            }
        }

        /// <summary>
        /// Unity calls OnValidate after inspector edits and when the asset loads, so every bubble's
        /// task list is resynced at those points.
        /// </summary>
        private void OnValidate()
        {
            if (null == m_BubbleWords)
                return;

            foreach (var bw in m_BubbleWords)
            {
                CheckDialogBubbleTip(bw, null);
            }
        }
    }
}
