/*
 * An action condition that holds when GameManager.LevelState equals (state == 1). State 1
 * therefore needs it true, and any other value needs it false.
 */
using SelbeRix;
using UnityEngine;

public class LevelStateLimit : IActionCondition
{
    public int state;

    public bool IsAvailable
    {
        get
        {
            return GameManager.LevelState == (state == 1);
        }
    }


    public CharActionManager actionMgr
    {
        get;
        set;
    }
}
