/*
 * Task tutorial record: BIManager.LogTaskTutorial copies a step and an action code into the
 * payload unchanged, and the constructor sets the TaskTutorial event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BITaskTutorialData
    {
        /// <summary>
        /// 引导id
        /// </summary>
        public int Tutorialsstep;
        /// <summary>
        /// 操作类型
        /// </summary>
        public int Action;
    }

    /// <summary>
    /// 任务引导
    /// </summary>
    public class BITaskTutorialInfo : BIBaseInfo
    {
        public BITaskTutorialData staData = new BITaskTutorialData();
        public BITaskTutorialInfo()
        {
            Event = eBIEventType.TaskTutorial.ToString();
        }
    }
}
