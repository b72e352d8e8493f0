/*
 * Public tutorial record: BIManager.LogPublicTutorial copies a step and an action code into the
 * payload unchanged, and the constructor sets the PublicTutorial event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIPublicTutorialData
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
    /// 公共引导
    /// </summary>
    public class BIPublicTutorialInfo : BIBaseInfo
    {
        public BIPublicTutorialData staData = new BIPublicTutorialData();
        public BIPublicTutorialInfo()
        {
            Event = eBIEventType.PublicTutorial.ToString();
        }
    }
}
