/*
 * Tutorial action kinds and condition limit kinds, each starting at zero.
 */
using UnityEngine;

namespace TaskLogic
{
    public enum ActionType { Static, Navigation, Dialogue, Animation, BehaviorTree }
    public enum ConditionType { QuestLimit, TapCountLimit, TimeLimit, LevelStateLimit }
}
