using System.Collections.Generic;
using SelbeRix.Common;
using TaskLogic;

/// <summary>
/// Interaction of a tapped building: taps closer than the node's _waitTime are ignored; a tap picks
/// one of the node's characters that is on the map, by _rate, then one of its actions by _rate.
/// </summary>
public class BuildingActionManager : ActionManager
{
    private NormalBuilding _building;
    private BuildingActionNode _node;
    public int _navPoint;
    public int _lookPoint;

    public BuildingActionManager(NormalBuilding building, BuildingActionNode node)
    {
        _building = building;
        _node = node;
        _navPoint = node._navPoint;
        _lookPoint = node._lookPoint;
        _tapGap = node._waitTime;
    }

    /// <summary>
    /// Null, and user untouched, when no listed character is on the map or the rolls find nothing.
    /// </summary>
    public BuildingActionNode.BuildingActionData GetBuildingActionData(ref CharacterNode user)
    {
        List<BuildingActionNode.ActionCharacter> present = new List<BuildingActionNode.ActionCharacter>();
        int total = 0;
        foreach (BuildingActionNode.ActionCharacter current in _node._characters)
        {
            if (current._character != null && MonoBehaviourSingleton<CharacterManager>.GetInstance().GetCharacter(current._character.m_TmpCharId) != null)
            {
                present.Add(current);
                total += current._rate;
            }
        }
        int num = GetRandomValue(total);
        foreach (BuildingActionNode.ActionCharacter current in present)
        {
            if (num < current._rate)
            {
                BuildingActionNode.BuildingActionData data = GetActionData(current._actionData);
                if (data != null)
                {
                    user = current._character;
                }
                return data;
            }
            num -= current._rate;
        }
        return null;
    }

    private BuildingActionNode.BuildingActionData GetActionData(List<BuildingActionNode.BuildingActionData> actions)
    {
        int total = 0;
        foreach (BuildingActionNode.BuildingActionData current in actions)
        {
            total += current._rate;
        }
        int num = GetRandomValue(total);
        foreach (BuildingActionNode.BuildingActionData current in actions)
        {
            if (num < current._rate)
            {
                return current;
            }
            num -= current._rate;
        }
        return null;
    }
}
