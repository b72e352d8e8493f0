/*
 * An action condition for a quest window. It holds once task startQuest is completed and, unless
 * endQuest is 0, only until task endQuest is completed. A missing start record means false, and a
 * missing end record counts as not completed. For example, if start 10 is done and end 12 is in
 * progress, the result is true.
 */
using SelbeRix;
using SelbeRix.Config;

public class QuestLimit : IActionCondition
{
    public int startQuest;
    public int endQuest;

    public CharActionManager actionMgr
    {
        get;
        set;
    }

    public bool IsAvailable
    {
        get
        {
            PBTaskRecord data = SelbeRix.LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.GetTaskRecord(startQuest);
            if(data == null)
            {
                return false;
            }
            if(data.task_state == ETaskXState.TS_Completed)
            {
                if(endQuest == 0)
                {
                    return true;
                }
                PBTaskRecord final = SelbeRix.LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.GetTaskRecord(endQuest);
                if(final == null || final.task_state != ETaskXState.TS_Completed)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
