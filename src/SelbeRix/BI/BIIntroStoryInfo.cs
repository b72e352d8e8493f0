/*
 * Intro story record: BIManager.LogIntroStory copies its step argument into Step, and the
 * constructor sets the IntroStory event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIIntroStoryData
    {
        /// <summary>
        /// 剧情id
        /// </summary>
        public int Step;
    }

    /// <summary>
    /// 剧情信息
    /// </summary> 
    public class BIIntroStoryInfo:BIBaseInfo
    {
        public BIIntroStoryData staData = new BIIntroStoryData();
        public BIIntroStoryInfo() {
            Event = eBIEventType.IntroStory.ToString();
        }
    }
}
