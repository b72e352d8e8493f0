/*
 * Dialogue BI record: BIManager.LogDialogue copies the dialogue id and sequence number into
 * staData and stores its eDialogueClick argument as an int in Click, while the constructor sets
 * the Dialogue event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIDialogueData
    {
        /// <summary>
        /// 对话战斗id
        /// </summary>
        public int DialogueID;
        /// <summary>
        /// 对话战斗序列号
        /// </summary>
        public int DialogueNo;
        /// <summary>
        /// -1快速结束，0开局点击棒子，1结束点击结束
        /// </summary>
        public int Click;
    }

    /// <summary>
    /// 对话记录
    /// </summary>
    public class BIDialogueInfo : BIBaseInfo
    {
        public BIDialogueData staData = new BIDialogueData();
        public BIDialogueInfo()
        {
            Event = eBIEventType.Dialogue.ToString();
        }
    }
}
