/*
 * Pairs a task id with a dialog node in public fields.
 */
using UnityEngine;
using GameLogic.UIControl;

namespace SelbeRix
{
    public class ConversationUIPanelData
    {
        public int m_TaskId;
        public TaskLogic.DialogNode m_DialogData;
    }
}
