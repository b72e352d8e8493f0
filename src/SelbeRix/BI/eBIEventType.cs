/*
 * Event categories numbered 0 to 23 without gaps, with PlayerRegister as the zero default; every
 * value is explicit, so new members appended at the end leave existing numbers unchanged.
 */
namespace SelbeRix.BI
{
    public enum eBIEventType
    {
        PlayerRegister = 0,
        PlayerLogin = 1,
        PlayerOut = 2,
        Tutorials = 3,
        LevelBegin = 4,
        LevelFinish = 5,
        Lives = 6,
        Revenue = 7,
        Token = 8,
        Quest = 9,
        Building = 10,
        Dialogue = 11,
        Selection = 12,
        Time = 13,
        NetWorking = 14,
        IntroStory = 15,
        AcquireBoosters = 16,
        TaskTutorial = 17,
        PublicTutorial = 18,
        PublicBuilding = 19,
        NamePlayer = 20,
        Chest = 21,
        IssuePermit = 22,
        Milestone = 23,
    }
}
