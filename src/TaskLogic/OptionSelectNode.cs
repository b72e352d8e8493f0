/*
 * Option selector node that holds a PBOptionalDialog whose dialog_id is the node's data id. Its
 * value is whatever feeds its m_ActivePoint input, so it passes an upstream value through.
 * OnValidate keeps the asset name in the same "Type.id" form that TaskNodeBase uses.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;

namespace TaskLogic
{
    [NodeTint ("#FFCCCCAA")]
    [NodeWidth(260)]
    [CreateNodeMenu("Dialog/Create Option Selector（多选一配置）")]
    public class OptionSelectNode : TaskNodeBase
    {
        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public string m_ActivePoint;

        [HideInInspector]
        public PBOptionalDialog m_OptionData = null;

        public OptionSelectNode()
        {
        }

        protected override void OnCreateDataNode(int dataId)
        {
            base.OnCreateDataNode(dataId);
            m_OptionData = new PBOptionalDialog();
            m_OptionData.dialog_id = dataId;
        }

        /// <summary>
        /// Passes through the value read from whatever is connected to m_ActivePoint, whichever
        /// port is asked.
        /// </summary>
        public override object GetValue(NodePort port)
        {
            return GetInputValue<object>("m_ActivePoint");;
        }

        public int GetDialogId()
        {
            return m_OptionData.dialog_id;
        }


        private void OnValidate()
        {
            if (null == m_OptionData)
            {
                return;
            }


            // Renames from dialog_id, so an edited id shows up in the node name, for example
            // "OptionSelectNode.5".
            name = string.Format("{0}.{1}", GetType().Name, m_OptionData.dialog_id);
        }
    }
}
