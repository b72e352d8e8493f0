/*
 * Dialog node that owns a PBDialogFragment and keeps each dialog step's links to tasks and an
 * option selector in step with the graph. Each step is matched to a port by comparing the step's
 * m_StepSubNode with the port's field name. A new outgoing connection appends to that step's
 * m_TipTasks or sets its m_OptionNode, while a removal, or Unity's OnValidate, rebuilds both from
 * the port's current connections through CheckDialogPort. A TaskNode wired at its ActivePoint
 * input is added as a tip directly; one wired at any other input contributes the tasks that its
 * m_NextTask chain yields. m_DialogData must be set before the step lookups run.
 */
using XNode;
using UnityEngine;
using System;
using SelbeRix.Config;

namespace TaskLogic
{
    [System.Serializable]
    [NodeTint ("#EEFF99AA")]
    [NodeWidth(600)]
    [CreateNodeMenu("Dialog/Create Dialog")]
    public class DialogNode : TaskNodeBase
    {
        /// <summary>
        /// Placement of the optional background image; only Backgroud_None counts as "no
        /// background" in HasBackground.
        /// </summary>
        public enum EBackgoundImgPos
        {
            Backgroud_None = 0,
            Backgroud_FullScreen = 1,
            Backgroud_LeftAligned = 2,
            Backgroud_RightAligend = 3,
        }

        [HideInInspector]
        public EBackgoundImgPos m_BackgoundImgPos;

        [HideInInspector]
        public Texture m_BackgroundImage;

        /// <summary>
        /// Matches the m_ActivePoint field name, which is the name of its input port.
        /// </summary>
        public const string ACTIVE_POINT_NAME = "m_ActivePoint" ;
        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public string m_ActivePoint;

        [HideInInspector]
        public PBDialogFragment m_DialogData = null;

        public DialogNode()
        {
        }

        /// <summary>
        /// Size that the actors list is padded to on creation; subclasses can override it to change
        /// the number of character slots.
        /// </summary>
        public virtual int GetMaxCharacter()
        {
            return 7;
        }

        /// <summary>
        /// Base sets m_DataId and the node name first; the fragment then reuses the same id as its
        /// dialog_id. The loop pads actors with empty entries, for example from 0 up to 7 slots
        /// with the default GetMaxCharacter.
        /// </summary>
        protected override void OnCreateDataNode(int dataId)
        {
            base.OnCreateDataNode(dataId);
            m_DialogData = new PBDialogFragment();
            m_DialogData.dialog_id = dataId;    
            while (m_DialogData.actors.Count < GetMaxCharacter())
            {
                m_DialogData.actors.Add(new PBActionCharacter());
            }
        }

        /// <summary>
        /// Returns the words of the step whose m_StepSubNode equals the port name, or null when
        /// there is no such step. A port whose first connection leads back to this node yields
        /// null, so a self-loop reads nothing.
        /// </summary>
        public override object GetValue(NodePort port)
        {
            if (port.IsConnected && port.Connection.node == this)
            {
                return null;
            }

            PBDialogStep dialogStep = GetDialogStep(port.fieldName);
            if (null == dialogStep)
            {
                return null;
            }

            return dialogStep.words;
        }

        public int GetDialogId()
        {
            return m_DialogData.dialog_id;
        }

        public bool HasBackground()
        {
            return m_BackgoundImgPos != EBackgoundImgPos.Backgroud_None;
        }

        /// <summary>
        /// Only reacts when this node is the source; the target node's own handler deals with the
        /// other end. Example: a step port wired to task A's ActivePoint adds A itself, while
        /// wiring it to task B's m_TipNext adds whatever B.m_NextTask reports through FillTipTasks.
        /// </summary>
        public override void OnCreateConnection(NodePort from, NodePort to)
        {
            if (from.node != this)
            {
                return;
            }
            PBDialogStep dialogStep = GetDialogStep(from.fieldName);
            if (null == dialogStep)
            {
                return;
            }

            TaskNode taskNode = to.node as TaskNode;
            if (null != taskNode)
            {
                if (to.fieldName == TaskNode.ACTIVE_POINT_NAME)
                {
                    // Appends without checking for duplicates; CheckDialogPort later rebuilds the
                    // list from scratch.
                    dialogStep.m_TipTasks.Add(taskNode);
                }
                else
                {
                    taskNode.FillNextRelateTasks(ref dialogStep.m_TipTasks);
                }
                return;
            }

            OptionSelectNode optionNode = to.node as OptionSelectNode;
            if (null != optionNode)
            {
                dialogStep.m_OptionNode = optionNode;
                return;
            }
        }

        /// <summary>
        /// Links into this node's own m_ActivePoint input do not belong to any step, so they are
        /// ignored.
        /// </summary>
        public override void OnRemoveConnection(NodePort port)
        {
            if (port.node != this)
            {
                return;
            }

            if (port.fieldName == ACTIVE_POINT_NAME)
            {
                return;
            }

            PBDialogStep dialogStep = GetDialogStep(port.fieldName);
            if (null == dialogStep)
            {
                return;
            }

            CheckDialogPort(dialogStep, port);
        }

        /// <summary>
        /// Rebuilds a step's tips and option selector from the port's current connections. With a
        /// null port, the port is looked up by the step's m_StepSubNode, and a step without a
        /// matching port is left unchanged. If several option selectors are connected, the last one
        /// seen wins.
        /// </summary>
        public void CheckDialogPort(PBDialogStep dialogStep, NodePort port)
        {
            if (null == dialogStep)
            {
                return;
            }

            if (null == port)
            {
                port = GetPort(dialogStep.m_StepSubNode);
                if (null == port)
                {
                    return;
                }
            }

            // Clearing first means links that were removed do not survive the rebuild.
            dialogStep.m_TipTasks.Clear();
            dialogStep.m_OptionNode = null;
            for (int i = 0; i < port.ConnectionCount; i++)
            {
                var nextPort = port.GetConnection(i);
                if (null == nextPort)
                {
                    continue;
                }

                OptionSelectNode optionNode = nextPort.node as OptionSelectNode;
                if (null != optionNode)
                {
                    dialogStep.m_OptionNode = optionNode;
                    continue;
                }

                TaskNode taskNode = nextPort.node as TaskNode;
                if (null == taskNode)
                {
                    continue;
                }

                if (nextPort.fieldName == TaskNode.ACTIVE_POINT_NAME)
                {
                    dialogStep.m_TipTasks.Add(taskNode);
                }
                else
                {
                    taskNode.FillNextRelateTasks(ref dialogStep.m_TipTasks);
                }
            }
        }

        /// <summary>
        /// Returns the first step whose m_StepSubNode equals the port name; a later step with the
        /// same name is never found.
        /// </summary>
        private PBDialogStep GetDialogStep(string portName)
        {
            foreach(var dialogStep in m_DialogData.steps)
            {
                if (dialogStep.m_StepSubNode == portName)
                {
                    return dialogStep;
                }
            }
            return null;
        }

        /// <summary>
        /// Unity calls this when the object is loaded or edited in the inspector; it resyncs every
        /// step with the graph, which covers connections that changed without a callback.
        /// </summary>
        private void OnValidate()
        {
            if (null == m_DialogData)
            {
                return;
            }

            foreach (var dialog in m_DialogData.steps)
            {
                this.CheckDialogPort(dialog, null);
            }
        }

    }
}
