/// <summary>
/// Picks what a character does next by weighted random choice over a TaskLogic.CharActionNode. The
/// constructor turns each item's configured conditions into IActionCondition objects via reflection
/// and stores them per item. GetRandomCount then keeps only the items whose conditions all report
/// IsAvailable and sums their rates. Each Get method draws a number against that sum and walks the
/// kept items, subtracting rates until the draw falls inside one. Random and tap actions skip the
/// condition filter and draw against a fixed bound of 101.
/// </summary>
public class CharActionManager : ActionManager
{
	public enum GetActionType
	{
		Random,
		Tap
	}
	public enum GetDialogueType
	{
		Login,
		Back,
		Random,
		Tap
	}
	/// <summary>
	/// Copied from the node's m_randomGap at construction and not changed again in this class.
	/// </summary>
	public float waitTime;
	private TaskLogic.CharActionNode actionNode;
	/// <summary>
	/// Condition objects per action item; an item with no conditions gets no entry and counts as
	/// always eligible in GetRandomCount.
	/// </summary>
	private System.Collections.Generic.Dictionary<TaskLogic.ActionItem, System.Collections.Generic.List<IActionCondition>> actionConditionDic;
	private CharacterBase character;
	private int tappedCount;
	public CharActionManager(TaskLogic.CharacterNode node, CharacterBase charac)
	{
		this.character = charac;
		this.actionConditionDic = new System.Collections.Generic.Dictionary<TaskLogic.ActionItem, System.Collections.Generic.List<IActionCondition>>();
		this.actionNode = node.m_actionNode;
		this.waitTime = this.actionNode.m_randomGap;
		this._tapGap = this.actionNode.m_tapGap;
		// The seven loops below differ only in their source list; each appends one built condition
		// per configured Condition to that item's list.
		foreach (TaskLogic.AvailableDialogue greet in this.actionNode.m_loginGreets)
		{
			foreach (TaskLogic.Condition condition in greet.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				// Creating the list on first use lets an item with several conditions, or one
				// listed twice, share one list instead of making Add throw on a duplicate key.
				if (!this.actionConditionDic.ContainsKey(greet))
				{
					this.actionConditionDic.Add(greet, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[greet].Add(action);
			}
		}
		foreach (TaskLogic.AvailableDialogue greet in this.actionNode.m_backGreets)
		{
			foreach (TaskLogic.Condition condition in greet.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				if (!this.actionConditionDic.ContainsKey(greet))
				{
					this.actionConditionDic.Add(greet, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[greet].Add(action);
			}
		}
		foreach (TaskLogic.AvailableDialogue greet in this.actionNode.m_normalGreets)
		{
			foreach (TaskLogic.Condition condition in greet.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				if (!this.actionConditionDic.ContainsKey(greet))
				{
					this.actionConditionDic.Add(greet, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[greet].Add(action);
			}
		}
		foreach (TaskLogic.AvailableAnim anim in this.actionNode.m_animations)
		{
			foreach (TaskLogic.Condition condition in anim.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				if (!this.actionConditionDic.ContainsKey(anim))
				{
					this.actionConditionDic.Add(anim, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[anim].Add(action);
			}
		}
		foreach (TaskLogic.AvailablePoint point in this.actionNode.m_navigationPoints)
		{
			foreach (TaskLogic.Condition condition in point.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				if (!this.actionConditionDic.ContainsKey(point))
				{
					this.actionConditionDic.Add(point, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[point].Add(action);
			}
		}
		foreach (TaskLogic.AvailableDialogue greet in this.actionNode.m_tapGreets)
		{
			foreach (TaskLogic.Condition condition in greet.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				if (!this.actionConditionDic.ContainsKey(greet))
				{
					this.actionConditionDic.Add(greet, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[greet].Add(action);
			}
		}
		foreach (TaskLogic.AvailableBT bt in this.actionNode.m_tapBT)
		{
			foreach (TaskLogic.Condition condition in bt.m_Conditions)
			{
				IActionCondition action = this.CreateActionCondition(condition.m_Type, new int[]
				{
					condition.m_Param1,
					condition.m_Param2
				});
				if (!this.actionConditionDic.ContainsKey(bt))
				{
					this.actionConditionDic.Add(bt, new System.Collections.Generic.List<IActionCondition>());
				}
				this.actionConditionDic[bt].Add(action);
			}
		}
	}
	/// <summary>
	/// Builds an instance of the class whose name equals the enum member's name, then copies param
	/// into its public fields in GetFields order; the class needs a parameterless constructor and
	/// no more public fields than param has entries (two from the constructor).
	/// </summary>
	private IActionCondition CreateActionCondition(TaskLogic.ConditionType type, params int[] param)
	{
		System.Type type2 = System.Type.GetType(type.ToString());
		System.Reflection.FieldInfo[] fields = type2.GetFields();
		IActionCondition actionCondition = (IActionCondition)System.Activator.CreateInstance(type2);
		for (int i = 0; i < fields.Length; i++)
		{
			fields[i].SetValue(actionCondition, param[i]);
		}
		actionCondition.actionMgr = this;
		return actionCondition;
	}
	public TaskLogic.ActionType GetAction(CharActionManager.GetActionType type)
	{
		switch (type)
		{
		case CharActionManager.GetActionType.Random:
			return this.GetRandomAction();
		case CharActionManager.GetActionType.Tap:
			return this.GetTapAction();
		default:
			return TaskLogic.ActionType.Static;
		}
	}
	/// <summary>
	/// Cumulative walk: with a draw of 40 and rates 30 then 50, 40 is not below 30 and becomes 10,
	/// which is below 50, so the second action wins. A draw past the sum of all rates yields
	/// Static.
	/// </summary>
	public TaskLogic.ActionType GetRandomAction()
	{
		int num = base.GetRandomValue(101);
		foreach (TaskLogic.AvailableAction current in this.actionNode.m_randomActions)
		{
			if (num < current.m_Rate)
			{
				return current.m_Action;
			}
			num -= current.m_Rate;
		}
		return TaskLogic.ActionType.Static;
	}
	/// <summary>
	/// Same walk as GetRandomAction, but over m_tapActions.
	/// </summary>
	public TaskLogic.ActionType GetTapAction()
	{
		int num = base.GetRandomValue(101);
		foreach (TaskLogic.AvailableAction current in this.actionNode.m_tapActions)
		{
			if (num < current.m_Rate)
			{
				return current.m_Action;
			}
			num -= current.m_Rate;
		}
		return TaskLogic.ActionType.Static;
	}
	/// <summary>
	/// Weights only need to sum to the eligible total, not a fixed value; null comes back when the
	/// walk passes every eligible item, for example when none is eligible.
	/// </summary>
	public string GetAnimation()
	{
		System.Collections.Generic.List<TaskLogic.AvailableAnim> list;
		int randomCount = this.GetRandomCount<TaskLogic.AvailableAnim>(this.actionNode.m_animations, out list);
		int num = base.GetRandomValue(randomCount);
		foreach (TaskLogic.AvailableAnim current in list)
		{
			if (num < current.m_Rate)
			{
				return current.m_AnimName;
			}
			num -= current.m_Rate;
		}
		return null;
	}
	public TaskLogic.AvailableDialogue GetDialogue(CharActionManager.GetDialogueType type)
	{
		System.Collections.Generic.List<TaskLogic.AvailableDialogue> origin = null;
		switch (type)
		{
		case CharActionManager.GetDialogueType.Login:
			origin = this.actionNode.m_loginGreets;
			break;
		case CharActionManager.GetDialogueType.Back:
			origin = this.actionNode.m_backGreets;
			break;
		case CharActionManager.GetDialogueType.Random:
			origin = this.actionNode.m_normalGreets;
			break;
		case CharActionManager.GetDialogueType.Tap:
			origin = this.actionNode.m_tapGreets;
			break;
		}
		System.Collections.Generic.List<TaskLogic.AvailableDialogue> list;
		int randomCount = this.GetRandomCount<TaskLogic.AvailableDialogue>(origin, out list);
		// Returns the whole AvailableDialogue, or null when the walk passes every eligible entry.
		int num = base.GetRandomValue(randomCount);
		foreach (TaskLogic.AvailableDialogue current in list)
		{
			if (num < current.m_Rate)
			{
				return current;
			}
			num -= current.m_Rate;
		}
		return null;
	}
	/// <summary>
	/// Returns the chosen entry's m_BTId, or 0 when none is picked.
	/// </summary>
	public int GetBehaviorTree()
	{
		System.Collections.Generic.List<TaskLogic.AvailableBT> list;
		int randomCount = this.GetRandomCount<TaskLogic.AvailableBT>(this.actionNode.m_tapBT, out list);
		int num = base.GetRandomValue(randomCount);
		foreach (TaskLogic.AvailableBT current in list)
		{
			if (num < current.m_Rate)
			{
				return current.m_BTId;
			}
			num -= current.m_Rate;
		}
		return 0;
	}
	/// <summary>
	/// Keeps origin's order in result and returns the sum of kept rates; an empty origin gives 0.
	/// Example: rates 20, 30, 50 with only the middle item failing give the first and third items
	/// and 70.
	/// </summary>
	public int GetRandomCount<T>(System.Collections.Generic.List<T> origin, out System.Collections.Generic.List<T> result) where T : TaskLogic.ActionItem
	{
		int num = 0;
		result = new System.Collections.Generic.List<T>();
		foreach (T current in origin)
		{
			System.Collections.Generic.List<IActionCondition> list;
			if (!this.actionConditionDic.TryGetValue(current, out list))
			{
				num += current.m_Rate;
				result.Add(current);
			}
			else
			{
				bool flag = true;
				foreach (IActionCondition condition in list)
				{
					// &= reads every condition's IsAvailable even after one has failed.
					flag &= condition.IsAvailable;
				}
				if (flag)
				{
					num += current.m_Rate;
					result.Add(current);
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Beyond the condition filter, also skips points that do not resolve, lie within 0.1 units of
	/// the character, or that NavigationPointManager reports unavailable.
	/// </summary>
	public UnityEngine.Vector2 GetNavPoint()
	{
		System.Collections.Generic.List<TaskLogic.AvailablePoint> list;
		int randomCount = this.GetRandomCount<TaskLogic.AvailablePoint>(this.actionNode.m_navigationPoints, out list);
		int num = base.GetRandomValue(randomCount);
		foreach (TaskLogic.AvailablePoint current in list)
		{
			UnityEngine.Transform navPoint = SelbeRix.Common.MonoBehaviourSingleton<NavigationPointManager>.GetInstance().GetNavPoint(current.m_PiontId);
			// Both positions are converted to Vector2 here, so z is ignored in the distance.
			if (navPoint != null && num < current.m_Rate && UnityEngine.Vector2.Distance(this.character.transform.position, navPoint.position) > 0.1f && SelbeRix.Common.MonoBehaviourSingleton<NavigationPointManager>.GetInstance().GetAvailable(navPoint))
			{
				return navPoint.position;
			}
			// The rate is subtracted even for a rejected point: with rates 30, 70, a draw of 10
			// and the first point occupied, 10 - 30 = -20 is below 70, so the next point that
			// passes is taken.
			num -= current.m_Rate;
		}
		// Used when no point passes the checks.
		return this.character.transform.position;
	}
}
