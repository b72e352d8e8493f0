/*
 * Selection record: BIManager.LogSelection copies the dialogue id, selection id and chosen option
 * into the payload unchanged, and the constructor sets the Selection event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BISelectionData
    {
        /// <summary>
        /// 对话战斗id
        /// </summary>
        public int DialogueID;
        /// <summary>
        /// 选择项目id
        /// </summary>
        public int SelectionID;
        /// <summary>
        /// 选择的选项：0左边，1右边
        /// </summary>
        public int Select;
    }

    /// <summary>
    /// 选择记录
    /// </summary>
    public class BISelectionInfo : BIBaseInfo
    {
        public BISelectionData staData = new BISelectionData();
        public BISelectionInfo()
        {
            Event = eBIEventType.Selection.ToString();
        }
    }
}
