/*
 * Editor node for one task: it keeps a PBTaskSheet in step with its graph links and writes port
 * wiring back into that sheet for export. Connections into ActivePoint set the parent task id, and
 * connections from a "SubStep" output set that step's sub_task_id; removals undo these. SaveToPB
 * recomputes the active count, open, sub-task and next ids from the current ports and returns the
 * node's own sheet. LoadFromPB replaces the sheet with a deep copy. The FillTipTasks overrides in
 * QuestNode and MilestoneNode decide which tasks DialogNode shows as tips. Most methods need
 * m_Data, which OnCreateDataNode creates.
 */
using XNode;
using UnityEngine;
using System;
using SelbeRix.Config;
using System.Collections.Generic;

namespace TaskLogic
{
    [System.Serializable]
    [CreateNodeMenu("")]
    public class TaskNode : TaskNodeBase
    {
        /// <summary>
        /// Must match the ActivePoint field name, because xNode names each port after its field;
        /// DialogNode also compares against this constant.
        /// </summary>
        public const string ACTIVE_POINT_NAME = "ActivePoint" ;
        public Sprite m_TaskIcon  	= 			null;
        /// <summary>
        /// A plain flag behind PickingIcon with no logic in this class.
        /// </summary>
        private bool m_PickingIcon = false;

        public bool PickingIcon
        {
            get { return m_PickingIcon; }
            set { m_PickingIcon = value; }
        }

        #region graph property
        /// <summary>
        /// Holds the parent task that reached this node through a connection; it is rewritten
        /// whenever that input gains or loses links.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple)]
        public TaskNode ActivePoint;

        /// <summary>
        /// Reading this port yields this node (see GetValue), so a task wired from here takes this
        /// task as its parent.
        /// </summary>
        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public int DirectOpenTasks;

        /// <summary>
        /// A direct reference, not a port: it is written first into next_task_id and is the start
        /// of FillNextRelateTasks.
        /// </summary>
        public TaskNode m_NextTask;

        /// <summary>
        /// Reading this port yields this node's own parent, so a task wired from here ends up with
        /// the same parent as this one.
        /// </summary>
        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public float NextTasks;

        /// <summary>
        /// When set, SaveToPB writes active_num 1 and skips counting incoming links.
        /// </summary>
        public bool m_SingleActive;

        public PBTaskSheet m_Data = null;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple)]
        public string m_TipNext;
        #endregion

        public TaskNode()
        {
        }

        /// <summary>
        /// After the base names the node, a new sheet takes the data id as task_id and the class
        /// name as its initial title.
        /// </summary>
        protected override void OnCreateDataNode(int dataId) 
        {
            base.OnCreateDataNode(dataId);
            m_Data = new PBTaskSheet();
            m_Data.task_id = dataId;
            m_Data.task_title = GetType().Name;
        }

        public int GetTaskId()
        {
            return m_Data.task_id;
        }

        public int GetParentTaskId()
        {
            return m_Data.parent_task_id;
        }

        /// <summary>
        /// Sums reward_num over all sub steps, for example steps with 3 and 5 give 8; a missing
        /// sheet gives 0.
        /// </summary>
        public int GetTotalRewardNum()
        {
            int rewardNum = 0;
            if (null == m_Data)
            {
                return 0;
            }
            foreach(var step in m_Data.sub_steps)
            {
                rewardNum += step.reward_num;
            }
            return rewardNum;
        }

        /// <summary>
        /// Same as GetTotalRewardNum, but sums event_num.
        /// </summary>
        public int GetTotalSpendNum()
        {
            int spendNum = 0;
            if (null == m_Data)
            {
                return 0;
            }

            foreach (var step in m_Data.sub_steps)
            {
                spendNum += step.event_num;
            }

            return spendNum;
        }

        public bool AutoRun()
        {
            return m_Data.auto_run;
        }
        //for build export data

        public PBTaskSheet SaveToPB()
        {
            // Changes m_Data in place and returns that same object, so the caller and the node
            // share one sheet.
            if (null != m_TaskIcon)
            {
                m_Data.task_icon = m_TaskIcon.name;
            }

            if (m_SingleActive)
            {
                m_Data.active_num = 1;  
            }
            else
            {
                // Counts only incoming links from NextTasks ports. Two links from NextTasks plus
                // one from DirectOpenTasks give active_num 2.
                m_Data.active_num = 0;
                var activePort = GetInputPort(ACTIVE_POINT_NAME);
                if (null != activePort)
                {
                    for (int i = 0; i < activePort.ConnectionCount; ++i)
                    {
                        var port = activePort.GetConnection(i);
                        if (port.fieldName == "NextTasks")
                        {
                            m_Data.active_num++;
                        }
                    }
                }
            }

            // Rebuilt from scratch on each save; a target that is not a TaskNode is logged and
            // skipped.
            m_Data.open_task_id.Clear();
            var relateTasks = GetOutputPort("DirectOpenTasks");
            if (null != relateTasks)
            {
                for (int i = 0; i < relateTasks.ConnectionCount; ++i)
                {
                    var port = relateTasks.GetConnection(i);
                    TaskNode taskNode = port.node as TaskNode;
                    if (null == taskNode)
                    {
                        Debug.LogWarningFormat("Error data {0} {1}", graph.name, name);
                        continue;
                    }
                    m_Data.open_task_id.Add(taskNode.GetTaskId());
                }
            }

            // Each step's id is reset, then set from the first TaskNode or BehaviorNode wired to
            // the output named after its step_title; a step with no such port or link stays 0.
            foreach (var subData in m_Data.sub_steps)
            {
                subData.sub_task_id = 0;
                var stepPort = GetOutputPort(subData.step_title);
                if (null == stepPort)
                {
                    continue;
                }
                for (int i = 0; i < stepPort.ConnectionCount; i++)
                {
                    var port = stepPort.GetConnection(i);
                    TaskNode subNode = port.node as TaskNode;
                    BehaviorNode btNode = port.node as BehaviorNode;
                    if (null != subNode)
                    {
                        subData.sub_task_id = subNode.GetTaskId();
                        break;
                    }
                    else if (null != btNode)
                    {
                        subData.sub_task_id = btNode.GetTreeId();
                        break;
                    }
                }
            }

            // m_NextTask, when set, comes first, followed by the tasks wired to NextTasks in
            // connection order.
            m_Data.next_task_id.Clear();
            if (null != m_NextTask)
            {
                m_Data.next_task_id.Add(m_NextTask.GetTaskId());
            }

            var next = GetOutputPort("NextTasks");
            if (next != null)
            {
                for (int i = 0; i < next.ConnectionCount; ++i)
                {
                    var port = next.GetConnection(i);
                    TaskNode taskNode = port.node as TaskNode;
                    // Non-task targets are skipped, as for the open tasks above.
                    if (null == taskNode)
                    {
                        continue;
                    }
                    m_Data.next_task_id.Add(taskNode.GetTaskId());
                }
            }
            return m_Data;
        }

        public void LoadFromPB(PBTaskSheet pb)
        {
            if (null == pb)
            {
                return;
            }

            // A deep copy through protobuf serialization, so later edits to this node do not reach
            // the caller's pb.
            m_Data = ProtoBuf.Serializer.DeepClone(pb);
        }

        /// <summary>
        /// DirectOpenTasks yields this node and NextTasks yields its parent; any other port yields
        /// null.
        /// </summary>
        public override object GetValue(NodePort port)
        {
            if (port.fieldName == "DirectOpenTasks")
            {
                return this;
            }

            if (port.fieldName == "NextTasks")
            {
                return ActivePoint;
            }

            return null;
        }

        public override void OnCreateConnection(NodePort from, NodePort to)
        {
            // The parent is whatever the source port yields: the source task through
            // DirectOpenTasks, or the source's own parent through NextTasks.
            if (to.node == this && to.fieldName == ACTIVE_POINT_NAME)
            {
                DebugWrapper.GetInstance().LogFormat("task {2} Create from {0} to {1}", from.fieldName, to.fieldName, GetTaskId());
                TaskNode connectTask = from.GetOutputValue() as TaskNode;
                if (null != connectTask)
                {
                    m_Data.parent_task_id = connectTask.GetTaskId();
                    ActivePoint = connectTask;
                }
            }

            // Only output ports whose names start with "SubStep" are sub-step links; every step
            // whose title matches gets the id.
            if (from.node == this && from.fieldName.StartsWith("SubStep") )
            {
                for (int i = 0; i < m_Data.sub_steps.Count; i++)
                {
                    var sub = m_Data.sub_steps[i];
                    if (sub.step_title == from.fieldName)
                    {
                        TaskNode subNode = to.node as TaskNode;
                        BehaviorNode btNode = to.node as BehaviorNode;
                        if (null != subNode)
                        {
                            sub.sub_task_id = subNode.GetTaskId();
                            // continue moves on to the next step, so steps that share a title are
                            // all updated.
                            continue;
                        }
                        if (null != btNode)
                        {
                            sub.sub_task_id = btNode.GetTreeId();
                            continue;
                        }
                        // Other targets must yield a numeric string; int.Parse throws otherwise.
                        string subTaskId = to.node.GetValue(to) as string;
                        sub.sub_task_id = int.Parse(subTaskId);
                    }
                }
                
            }
        }

        /// <summary>
        /// Runs for removals on either end; ActivePoint resyncs the parent, and a SubStep port
        /// resets its steps to 0 until SaveToPB recomputes them.
        /// </summary>
        public override void OnRemoveConnection(NodePort port)
        {
            if (port.fieldName == ACTIVE_POINT_NAME)
            {
                CheckParentData(port);
            }
            if  (port.fieldName.StartsWith("SubStep"))
            {
                for (int i = 0; i < m_Data.sub_steps.Count; i++)
                {
                    var sub = m_Data.sub_steps[i];
                    if (sub.step_title == port.fieldName)
                    {
                        sub.sub_task_id = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the parent and then scans the connections that remain; if several yield a task,
        /// the last one wins. With no remaining link, the parent id stays 0.
        /// </summary>
        void CheckParentData(NodePort port)
        {
            if (null == port)
            {
                port = GetPort(ACTIVE_POINT_NAME);    
            }
            m_Data.parent_task_id = 0;
            ActivePoint = null;
            for (int i = 0; i < port.ConnectionCount; i++)
            {
                var node = port.GetConnection(i);
                if (null == node)
                {
                    continue;
                }
                TaskNode connectTask = node.GetOutputValue() as TaskNode;
                if (null != connectTask)
                {
                    m_Data.parent_task_id = connectTask.GetTaskId();
                    ActivePoint = connectTask;
                }
            }
            DebugWrapper.GetInstance().LogFormat("task {1} parent update to  {0} ", m_Data.parent_task_id, GetTaskId());
        }

        /// <summary>
        /// Asks m_NextTask, not this node, for tips; the base FillTipTasks adds nothing, so only
        /// QuestNode and MilestoneNode contribute.
        /// </summary>
        public void FillNextRelateTasks(ref List<TaskNode> tipTasks)
        {
            if (null == m_NextTask)
            {
                return;
            }
            m_NextTask.FillTipTasks(ref tipTasks);
        }

        protected virtual void FillTipTasks(ref List<TaskNode> tipTasks)
        {
        }

        /// <summary>
        /// Adds only QuestNode targets of DirectOpenTasks; other task types wired there are
        /// skipped.
        /// </summary>
        protected void FillDirectOpenTasks(ref List<TaskNode> tipTasks)
        {
            var port = GetOutputPort("DirectOpenTasks");
            if (null == port)
            {
                return;
            }

            for (int i = 0; i < port.ConnectionCount; i++)
            {
                var conntect = port.GetConnection(i);
                QuestNode quest = conntect.node as QuestNode;
                if (null == quest)
                {
                    continue;
                }
                tipTasks.Add(quest);
            }
        }

    };

}
