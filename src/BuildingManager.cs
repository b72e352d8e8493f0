/*
 * Keeps a registry of placed building objects by building config id, runs the appearance edit flow
 * for them, and plays the reveal and tile-paving sequence when a construction task finishes.
 * RegisterBuilding files each object into the single, multiple, public-trigger or blueprint map,
 * and GetNormalBuilding turns the first two into one list view that the rest of the class uses.
 * Appearance editing goes through SetSelectAppearance, EnterEditorMode, the previewing
 * SetAppearance overload, then ConfirmAppearance or ExitEditMode, all sharing currentSelectId,
 * selectIndex and the selected task and building ids. On the construction side, taskIdDic records
 * a task id per building until DoneConstruct consumes it to push the finish event.
 */
using DG.Tweening;
using LuaFramework;
using NetManagertoLua;
using SelbeRix;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using System;
using System.Collections;
using System.Collections.Generic;
using TaskLogic;
using UnityEngine;

public class BuildingManager : MonoBehaviourSingleton<BuildingManager>
{
	/// <summary>
	/// Horizontal and Vertical group tiles by x or y when paving, pausing between columns or rows;
	/// All flips every tile without pausing.
	/// </summary>
	public enum PavingType
	{
		Vertical,
		Horizontal,
		All
	}

	/// <summary>
	/// Building config id currently in appearance editing; set by EnterEditorMode and read by the
	/// preview, confirm and commit methods.
	/// </summary>
	private int currentSelectId;

	private Dictionary<int, PBBuildingConfig> _buildingConfigs = new Dictionary<int, PBBuildingConfig>();

	/// <summary>
	/// Building id to task id; the first task id recorded for a building is kept until
	/// DoneConstruct removes it.
	/// </summary>
	private Dictionary<int, int> taskIdDic = new Dictionary<int, int>();

	/// <summary>
	/// For configs whose is_multiple is false: one object per id, and re-registering the same id
	/// replaces the earlier object.
	/// </summary>
	private Dictionary<int, NormalBuilding> _sinlgeBuildings = new Dictionary<int, NormalBuilding>();

	/// <summary>
	/// For configs whose is_multiple is true: every registered object for the id, kept in
	/// registration order until DevideGroupIndex sorts the list in place.
	/// </summary>
	private Dictionary<int, List<NormalBuilding>> _multipleBuildings = new Dictionary<int, List<NormalBuilding>>();

	private Dictionary<int, PublicTrigger> _publicTriggers = new Dictionary<int, PublicTrigger>();

	/// <summary>
	/// Building id to the id of the public-trigger config row that names it; that row id is then
	/// used as the key into _publicTriggers.
	/// </summary>
	private Dictionary<int, int> _buildingTriggerDic = new Dictionary<int, int>();

	private Dictionary<int, BluePrint> _bluePrints = new Dictionary<int, BluePrint>();

	/// <summary>
	/// Set by EnterEditorMode; the preview SetAppearance reads cost and name from here, so
	/// EnterEditorMode must run before it.
	/// </summary>
	private PBAppearanceConfig currentAppearanceConfig;

	/// <summary>
	/// Created on the first SetConstructState and set back to null by Clear;
	/// CompleteBuildingConstruct removes from it, so it needs to exist by then.
	/// </summary>
	private List<BuildingBase> currentConstructingBuildings;

	/// <summary>
	/// Task and building ids for the current appearance selection, set by the 4005 event or
	/// SetSelectAppearance and sent along with the finish and cancel events.
	/// </summary>
	private int currentSelectTaskId;

	private int currentSelectBuildingId;

	/// <summary>
	/// Index into the appearance list; when it is out of range, the lock check and the saved choice
	/// use appearance id 0.
	/// </summary>
	private int selectIndex;

	/// <summary>
	/// When true, ConfirmAppearance applies a locked appearance without charging for it.
	/// </summary>
	private bool IsFirstEnter;

	private Dictionary<string, Sprite> spritePool;

	private static Action aon;

	/// <summary>
	/// Filled once from the BuildingActions graph, keyed by each node's _actionId.
	/// </summary>
	private Dictionary<int, BuildingActionNode> _actionNodeDic = new Dictionary<int, BuildingActionNode>();

	/// <summary>
	/// Coordinate of the last tile flipped by RegularChangeSpecialCoroutine; it is a field, so
	/// concurrent runs of that coroutine share it.
	/// </summary>
	private float currentPos;

	public static DevideCallback DevideCallback;

	/// <summary>
	/// Links the construction-start event to SetConstructState and event 4005 to the event overload
	/// of SetSelectAppearance, then indexes the action nodes.
	/// </summary>
	protected override void OnSingletonCreate()
	{
		base.OnSingletonCreate();
		MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(GameEventID.E_Task_Building, SetConstructState);
		MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(4005, SetSelectAppearance);
		InitActionNode();
	}

	private void Awake()
	{
	}

	private void OnDestroy()
	{
		MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(GameEventID.E_Task_Building, SetConstructState, true);
	}

	private void InitActionNode()
	{
		// If the asset is missing, the node map stays empty and GetAcrtionNode returns null for
		// every id.
		CharacterGraph characterGraph = Resources.Load<CharacterGraph>("BuildingActions");
		if (characterGraph != null)
		{
			foreach (BuildingActionNode node in characterGraph.nodes)
			{
				// Dictionary.Add throws if two nodes share an _actionId.
				_actionNodeDic.Add(node._actionId, node);
			}
		}
	}

	public BuildingActionNode GetAcrtionNode(int id)
	{
		if (_actionNodeDic.ContainsKey(id))
		{
			return _actionNodeDic[id];
		}
		return null;
	}

	/// <summary>
	/// Marks each object of the building as editing, loads and flashes its appearances, plays a
	/// short scale bump, then sends the icon list to the edit panel with currentIndex highlighted.
	/// </summary>
	public void EnterEditorMode(int buildingId, bool FirstEnter, int currentIndex)
	{
		IsFirstEnter = FirstEnter;
		currentSelectId = buildingId;
		PBBuildingConfig buildingConfig = GetBuildingConfig(buildingId);
		currentAppearanceConfig = GetAppearanceConfig(buildingConfig.appearance_config_id);
		List<NormalBuilding> normalBuilding = GetNormalBuilding(buildingId);
		foreach (NormalBuilding item in normalBuilding)
		{
			item.enterEdit = true;
			item.LoadAllAppearances();
			item.SpineFlash();
			ScaleBuildings(item.transform);
		}
		// One icon per configured appearance, in config order, so panel slot i matches appearance
		// index i.
		string[] array = new string[currentAppearanceConfig.appearances.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = currentAppearanceConfig.appearances[i].icon;
		}
		MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UISelectAppearance>("p_editModePanel").InitAppearanceIcons(array, currentIndex);
	}

	/// <summary>
	/// Previews appearance index on every object of the selected building and reports its lock
	/// state, cost, name, first-entry flag and whether the player can pay. Example: with
	/// appearances [A,B,C] and index 1, all objects show B and money is B's cost cast to int.
	/// </summary>
	public void SetAppearance(int index, out bool isLock, out int money, out string name, out bool first, out bool enough)
	{
		selectIndex = index;
		List<NormalBuilding> normalBuilding = GetNormalBuilding(currentSelectId);
		foreach (NormalBuilding item in normalBuilding)
		{
			item.SelectAppearance(selectIndex);
		}
		PBBuildingConfig buildingConfig = GetBuildingConfig(currentSelectId);
		PBAppearanceConfig appearanceConfig = GetAppearanceConfig(buildingConfig.appearance_config_id);
		int num = 0;
		if (selectIndex > -1 && selectIndex < appearanceConfig.appearances.Count)
		{
			num = appearanceConfig.appearances[selectIndex].appearance_id;
		}
		isLock = LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.IsLockBuildingAppearanceId(currentSelectId, num);
		// Cost and name come from currentAppearanceConfig, not from the config fetched just above.
		money = (int)currentAppearanceConfig.appearances[selectIndex].cost;
		name = currentAppearanceConfig.appearances[selectIndex].name;
		first = IsFirstEnter;
		enough = PlayerDataProxy.JudgeDye(money, false);
	}

	/// <summary>
	/// Applies the chosen appearance when it is unlocked, when this is the first entry, or when
	/// JudgeDye with true succeeds. Otherwise it shows a tip popup and returns, so no finish event
	/// is pushed and no trigger is notified.
	/// </summary>
	public void ConfirmAppearance()
	{
		PBBuildingConfig buildingConfig = GetBuildingConfig(currentSelectId);
		PBAppearanceConfig appearanceConfig = GetAppearanceConfig(buildingConfig.appearance_config_id);
		int appearanceId = 0;
		if (selectIndex > -1 && selectIndex < appearanceConfig.appearances.Count)
		{
			appearanceId = appearanceConfig.appearances[selectIndex].appearance_id;
		}
		if (!LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.IsLockBuildingAppearanceId(currentSelectId, appearanceId))
		{
			ChangeAppearance();
		}
		else if (IsFirstEnter)
		{
			ChangeAppearance();
		}
		else if (PlayerDataProxy.JudgeDye((int)appearanceConfig.appearances[selectIndex].cost, true))
		{
			ChangeAppearance();
		}
		else
		{
			MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_popupTipsPanel", new UIPopupTips.UIPopupTipsData(UIPopupTips.EUIPopupTipsType.eUPTT_Confirm, "Earn star by completing levels.", null, null));
			return;
		}
		// Only reached after ChangeAppearance has run; it carries the task and building ids
		// recorded by SetSelectAppearance.
		MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Task_Building_Finish_Appearance, true, 0f, currentSelectTaskId, currentSelectBuildingId);
		if (_buildingTriggerDic.ContainsKey(currentSelectBuildingId))
		{
			int key = _buildingTriggerDic[currentSelectBuildingId];
			PublicTrigger publicTrigger = GetPublicTrigger(key);
			if (publicTrigger != null)
			{
				publicTrigger.OnSelectAppearance();
			}
		}
	}

	/// <summary>
	/// Saves the chosen appearance id in player data first, then commits the visuals on every
	/// object.
	/// </summary>
	private void ChangeAppearance()
	{
		PBBuildingConfig buildingConfig = GetBuildingConfig(currentSelectId);
		PBAppearanceConfig appearanceConfig = GetAppearanceConfig(buildingConfig.appearance_config_id);
		int num = 0;
		if (selectIndex > -1 && selectIndex < appearanceConfig.appearances.Count)
		{
			num = appearanceConfig.appearances[selectIndex].appearance_id;
		}
		LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.SelectBuildingAppearanceId(currentSelectId, num);
		SetAppearance();
	}

	/// <summary>
	/// Shared by confirm and exit: clears enterEdit and lets each object commit whichever
	/// appearance it applies on ConfirmAppearance.
	/// </summary>
	private void SetAppearance()
	{
		List<NormalBuilding> normalBuilding = GetNormalBuilding(currentSelectId);
		foreach (NormalBuilding item in normalBuilding)
		{
			item.enterEdit = false;
			item.ConfirmAppearance();
		}
	}

	/// <summary>
	/// Commits the objects' appearance without saving a new choice to player data, pushes the
	/// cancel event, and tells the linked public trigger.
	/// </summary>
	public void ExitEditMode()
	{
		SetAppearance();
		MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Task_Building_Cancel_Appearance, true, 0f, currentSelectTaskId, currentSelectBuildingId);
		if (_buildingTriggerDic.ContainsKey(currentSelectBuildingId))
		{
			int key = _buildingTriggerDic[currentSelectBuildingId];
			PublicTrigger publicTrigger = GetPublicTrigger(key);
			if (publicTrigger != null)
			{
				publicTrigger.OnCancelSelect();
			}
			// The selected building id is reset only when the building has a trigger mapping;
			// otherwise it stays until the next selection or Clear.
			currentSelectBuildingId = 0;
		}
	}

	public void ScaleBuildings(Transform trans)
	{
		StartCoroutine(DoScale(trans));
	}

	/// <summary>
	/// Scales to 1.1 over 0.1 s, waits the same 0.1 s because DOTween does not block, then scales
	/// back to 1.
	/// </summary>
	private IEnumerator DoScale(Transform trans)
	{
		trans.DOScale(1.1f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		trans.DOScale(1f, 0.1f);
	}

	/// <summary>
	/// Picks a map by runtime type. A NormalBuilding whose id has no config is ignored. Triggers
	/// and blueprints use Add, so registering the same id twice, or two triggers naming one
	/// building, throws.
	/// </summary>
	public void RegisterBuilding(int id, BuildingBase building)
	{
		if (building is NormalBuilding)
		{
			NormalBuilding normalBuilding = building as NormalBuilding;
			PBBuildingConfig buildingConfig = GetBuildingConfig(id);
			if (buildingConfig != null)
			{
				if (!buildingConfig.is_multiple)
				{
					if (_sinlgeBuildings.ContainsKey(id))
					{
						_sinlgeBuildings[id] = normalBuilding;
					}
					else
					{
						_sinlgeBuildings.Add(id, normalBuilding);
					}
				}
				else
				{
					if (!_multipleBuildings.ContainsKey(id))
					{
						_multipleBuildings.Add(id, new List<NormalBuilding>());
					}
					_multipleBuildings[id].Add(normalBuilding);
				}
				normalBuilding.buildId = id;
				normalBuilding.SetBuildingConfig(buildingConfig);
			}
		}
		else if (building is PublicTrigger)
		{
			PublicTrigger publicTrigger = building as PublicTrigger;
			publicTrigger.buildId = id;
			PBPublicTrigger iSheetById = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBPublicTrigger>(publicTrigger.buildId);
			publicTrigger.publicTrigger = iSheetById;
			_publicTriggers.Add(id, publicTrigger);
			_buildingTriggerDic.Add(iSheetById.buildingId, iSheetById.id);
		}
		else if (building is BluePrint)
		{
			BluePrint bluePrint = building as BluePrint;
			bluePrint.buildId = id;
			bluePrint.config = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBBluePrintItemConfig>(bluePrint.buildId);
			_bluePrints.Add(id, bluePrint);
		}
	}

	/// <summary>
	/// Returns a list in every case. For multiple configs it returns the stored list itself, so a
	/// caller that sorts or edits it changes the registry; single configs get a fresh one-element
	/// list. The id must have a config, because is_multiple is read without a null check.
	/// </summary>
	public List<NormalBuilding> GetNormalBuilding(int id)
	{
		PBBuildingConfig buildingConfig = GetBuildingConfig(id);
		if (buildingConfig.is_multiple)
		{
			if (_multipleBuildings.ContainsKey(id))
			{
				return _multipleBuildings[id];
			}
			return new List<NormalBuilding>();
		}
		if (_sinlgeBuildings.ContainsKey(id))
		{
			List<NormalBuilding> list = new List<NormalBuilding>();
			list.Add(_sinlgeBuildings[id]);
			return list;
		}
		return new List<NormalBuilding>();
	}

	public PublicTrigger GetPublicTrigger(int id)
	{
		PublicTrigger value;
		if (_publicTriggers.TryGetValue(id, out value))
		{
			return value;
		}
		return null;
	}

	public BluePrint GetBluePrint(int id)
	{
		BluePrint value;
		if (_bluePrints.TryGetValue(id, out value))
		{
			return value;
		}
		return null;
	}

	public PBBuildingConfig GetBuildingConfig(int id)
	{
		return MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBBuildingConfig>(id);
	}

	public PBAppearanceConfig GetAppearanceConfig(int appConfigId)
	{
		PBAppearanceConfig iSheetById = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBAppearanceConfig>(appConfigId);
		return iSheetById;
	}

	/// <summary>
	/// Linear search for the appearance's position. Example: ids [101,102,103] and 103 give 2; an
	/// unknown id gives 0, the same as the first entry.
	/// </summary>
	public int GetAppearanceIndexById(int appConfigId, int appearanceId)
	{
		PBAppearanceConfig appearanceConfig = GetAppearanceConfig(appConfigId);
		if (appearanceConfig != null)
		{
			for (int i = 0; i < appearanceConfig.appearances.Count; i++)
			{
				if (appearanceConfig.appearances[i].appearance_id == appearanceId)
				{
					return i;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Also drops the building-to-trigger link, using the building id stored on the trigger's
	/// config row.
	/// </summary>
	public void UnregisterPublicTrigger(int id)
	{
		PublicTrigger value;
		if (_publicTriggers.TryGetValue(id, out value))
		{
			_publicTriggers.Remove(id);
			_buildingTriggerDic.Remove(value.publicTrigger.buildingId);
		}
	}

	/// <summary>
	/// Looks only in the single map; objects in the multiple map are not removed by this overload.
	/// </summary>
	public void RemoveNormalBuilding(int id)
	{
		NormalBuilding value;
		if (_sinlgeBuildings.TryGetValue(id, out value))
		{
			UnityEngine.Object.Destroy(value.gameObject);
			_sinlgeBuildings.Remove(id);
		}
	}

	/// <summary>
	/// Matches by object reference; in the multiple map only the first matching entry is destroyed
	/// and removed.
	/// </summary>
	public void RemoveNormalBuilding(BuildingBase building)
	{
		NormalBuilding value;
		if (_sinlgeBuildings.TryGetValue(building.buildId, out value))
		{
			if (value == building)
			{
				UnityEngine.Object.Destroy(value.gameObject);
				_sinlgeBuildings.Remove(building.buildId);
			}
		}
		else
		{
			List<NormalBuilding> value2;
			if (_multipleBuildings.TryGetValue(building.buildId, out value2))
			{
				for (int i = 0; i < value2.Count; i++)
				{
					if (value2[i] == building)
					{
						UnityEngine.Object.Destroy(value2[i].gameObject);
						value2.RemoveAt(i);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Event parameters are task id, building id and start time; each object starts its timer with
	/// the config's build_time and is added to the constructing list.
	/// </summary>
	public void SetConstructState(ClientEvent param)
	{
		int taskId = param.GetParameter<int>(0);
		int buildingId = param.GetParameter<int>(1);
		int startTime = param.GetParameter<int>(2);
		if (!taskIdDic.ContainsKey(buildingId))
		{
			taskIdDic.Add(buildingId, taskId);
		}
		PBBuildingConfig buildingConfig = GetBuildingConfig(buildingId);
		if (buildingConfig != null)
		{
			if (currentConstructingBuildings == null)
			{
				currentConstructingBuildings = new List<BuildingBase>();
			}
			List<NormalBuilding> normalBuilding = GetNormalBuilding(buildingId);
			foreach (NormalBuilding item in normalBuilding)
			{
				item.StartTimer(startTime, buildingConfig.build_time);
				currentConstructingBuildings.Add(item);
			}
		}
	}

	/// <summary>
	/// Records the selected task and building ids only; unlike the public overload it does not
	/// enter edit mode.
	/// </summary>
	private void SetSelectAppearance(ClientEvent param)
	{
		currentSelectTaskId = param.GetParameter<int>(0);
		currentSelectBuildingId = param.GetParameter<int>(1);
		param.GetParameter<bool>(2);
	}

	/// <summary>
	/// Finds the building's saved appearance id, turns it into a list index (0 if not found) and
	/// opens edit mode on it.
	/// </summary>
	public void SetSelectAppearance(int taskId, int buildingId, bool isFirst)
	{
		currentSelectTaskId = taskId;
		currentSelectBuildingId = buildingId;
		PBBuildingConfig buildingConfig = GetBuildingConfig(buildingId);
		int buildingAppearenceId = LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.GetBuildingAppearenceId(buildingId);
		int appearanceIndexById = GetAppearanceIndexById(buildingConfig.appearance_config_id, buildingAppearenceId);
		EnterEditorMode(buildingId, isFirst, appearanceIndexById);
	}

	public void InitNewBuildingData(int buildingId)
	{
		PBBuildingConfig buildingConfig = GetBuildingConfig(buildingId);
		// Local timestamp cast to int and stored as the building's start time.
		int num = (int)TimeHelper.ConvertTimeToTimestampAsLocal(DateTime.Now);
		LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.AddBuildingData(buildingConfig.id, num);
	}

	public void DevideBuildingGroupIndex(int id, CheckBuildingCallback callback = null)
	{
		StartCoroutine(DevideGroupIndex(id, callback));
	}

	/// <summary>
	/// Records the task id only if none is stored for this building, logs the event, then starts
	/// the reveal sequence.
	/// </summary>
	public void DevideBuildingGroupIndex(int id, int taskId, CheckBuildingCallback callback = null)
	{
		if (!taskIdDic.ContainsKey(id))
		{
			taskIdDic.Add(id, taskId);
		}
		MonoBehaviourSingleton<BIManager>.instance.LogBuilding(id, 0, 0);
		StartCoroutine(DevideGroupIndex(id, callback));
	}

	/// <summary>
	/// Sorts by groupIndex and reveals each object, pausing 0.1 s after the first object of each
	/// new group. Example: groups [0,0,1,2] reveal two objects, then one, pause, then one, pause.
	/// Only the last object carries the callback that runs DoneConstruct, so an empty list never
	/// finishes the task.
	/// </summary>
	private IEnumerator DevideGroupIndex(int id, CheckBuildingCallback callback = null)
	{
		List<NormalBuilding> buildings = GetNormalBuilding(id);
		buildings.Sort((NormalBuilding a, NormalBuilding b) => a.groupIndex.CompareTo(b.groupIndex));
		int currentIndex = 0;
		for (int i = 0; i < buildings.Count; i++)
		{
			if (i == buildings.Count - 1)
			{
				CheckBuilding(buildings[i], callback, delegate
				{
					DoneConstruct(id);
					Util.PlayEffSound("construction_finished");
				});
			}
			else
			{
				CheckBuilding(buildings[i], callback);
			}
			if (currentIndex != buildings[i].groupIndex)
			{
				yield return new WaitForSeconds(0.1f);
			}
			currentIndex = buildings[i].groupIndex;
		}
		PBBuildingConfig config = GetBuildingConfig(id);
		// Waits for the async load of the area's special elements, then paves them left to right
		// by x.
		MapManager.MapDataLoader<List<SpecialElement>> elements = MonoBehaviourSingleton<MapManager>.GetInstance().GetElementComponentsAsync<SpecialElement>(config.areaId);
		yield return elements;
		List<SpecialElement> tiles = elements.Data;
		if (tiles != null && tiles.Count > 0)
		{
			tiles.Sort(delegate(SpecialElement a, SpecialElement b)
			{
				Vector3 position = a.transform.position;
				return position.x.CompareTo(b.transform.position.x);
			});
			yield return StartCoroutine(RegularChangeSpecialCoroutine(tiles, PavingType.Horizontal, 1f));
		}
	}

	/// <summary>
	/// TownHall objects are skipped entirely. Timed builds report the start time and build_time to
	/// the callback and enter the building state; the others play the appear animation, invoke done
	/// when it ends, and are marked done right away.
	/// </summary>
	private void CheckBuilding(NormalBuilding building, CheckBuildingCallback callback = null, DoneBuildingCallback done = null)
	{
		PBBuildingConfig buildingConfig = GetBuildingConfig(building.buildId);
		if (building is TownHall)
		{
			return;
		}
		if (buildingConfig.is_spendtime)
		{
			int num = (int)TimeHelper.ConvertTimeToTimestampAsLocal(DateTime.Now);
			if (callback != null)
			{
				callback(num, buildingConfig.build_time);
			}
			building.PlayAnim("appear", delegate
			{
			});
			LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.SetBuildingState(building.buildId, EBuildingState.BS_Building);
		}
		else
		{
			building.PlayAppearAnim(delegate
			{
				if (done != null)
				{
					done();
				}
			});
			LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.SetBuildingState(building.buildId, EBuildingState.BS_Done);
		}
	}

	/// <summary>
	/// Runs seven rounds, each flipping random tiles from a centred window that widens every round,
	/// then flips whatever is left. Example: with 80 tiles the first window is [35,45) and the last
	/// is [20,60). Picked tiles are removed from the list passed in, and each round's quota is
	/// recomputed from the shrinking count.
	/// </summary>
	public IEnumerator RandomChangeSpecialCoroutine<T>(List<T> elements, float duration = 1f, bool forward = true) where T : SpecialElement
	{
		for (int i = 1; i < 8; i++)
		{
			int gap = elements.Count / 2 / (9 - i);
			int min = elements.Count / 2 - gap;
			int max = elements.Count / 2 + gap;
			int count = 0;
			while (count < i * elements.Count / 8)
			{
				int index = UnityEngine.Random.Range(min, max);
				if (index < elements.Count)
				{
					if (forward)
					{
						elements[index].ChangeTile(null);
					}
					else
					{
						elements[index].RevertTile(null);
					}
					elements.RemoveAt(index);
				}
				count++;
			}
			yield return new WaitForSeconds(0.2f);
		}
		foreach (T element2 in elements)
		{
			if (forward)
			{
				element2.ChangeTile(null);
			}
			else
			{
				element2.RevertTile(null);
			}
		}
		yield return new WaitForSeconds(duration);
	}

	/// <summary>
	/// elements[0] is read before the null check, so Horizontal and Vertical need a non-empty list.
	/// </summary>
	public IEnumerator RegularChangeSpecialCoroutine<T>(List<T> elements, PavingType type, float duration = 1f, bool forward = true) where T : SpecialElement
	{
		switch (type)
		{
		case PavingType.Horizontal:
			currentPos = elements[0].transform.position.x;
			break;
		case PavingType.Vertical:
			currentPos = elements[0].transform.position.y;
			break;
		}
		if (elements != null)
		{
			for (int i = 0; i < elements.Count; i++)
			{
				// Pauses 0.05 s whenever the coordinate moves more than 0.1 from the previous
				// tile. Example: x values 0,0,1,1 flip two tiles, pause, then flip two more. With
				// All, currentPos is never updated and no pause happens.
				if (Mathf.Abs(currentPos - ((type == PavingType.Horizontal) ? elements[i].transform.position.x : elements[i].transform.position.y)) > 0.1f && type != PavingType.All)
				{
					yield return new WaitForSeconds(0.05f);
				}
				if (forward)
				{
					elements[i].ChangeTile(null);
				}
				else
				{
					elements[i].RevertTile(null);
				}
				switch (type)
				{
				case PavingType.Horizontal:
					currentPos = elements[i].transform.position.x;
					break;
				case PavingType.Vertical:
					currentPos = elements[i].transform.position.y;
					break;
				}
			}
			// The final duration wait applies only when reverting tiles.
			if (!forward)
			{
				yield return new WaitForSeconds(duration);
			}
		}
	}

	/// <summary>
	/// Finishes every object, takes it out of the constructing list, and marks the building done in
	/// player data.
	/// </summary>
	public void CompleteBuildingConstruct(int buildingId)
	{
		List<NormalBuilding> normalBuilding = GetNormalBuilding(buildingId);
		foreach (NormalBuilding item in normalBuilding)
		{
			item.FinishConstruct();
			currentConstructingBuildings.Remove(item);
		}
		LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.SetBuildingState(buildingId, EBuildingState.BS_Done);
	}

	public void SkipBuildingConstruct(int buildingId)
	{
		DoneConstruct(buildingId);
	}

	/// <summary>
	/// Pushes the finish event with the stored task id, or 0 if none is stored; the second slot of
	/// the payload stays null. The id is consumed, so a second call for the same building sends 0.
	/// </summary>
	public void DoneConstruct(int buildingId)
	{
		object[] array = new object[2];
		if (taskIdDic.ContainsKey(buildingId))
		{
			array[0] = taskIdDic[buildingId];
			taskIdDic.Remove(buildingId);
		}
		else
		{
			array[0] = 0;
		}
		MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Task_FinishBuilding, true, 0f, array);
	}

	public void SkipBuildingConstructWithTaskId(int taskid)
	{
	}

	/// <summary>
	/// Drops references and resets the selection, but does not destroy registered objects, stop
	/// running coroutines or clear the action-node map.
	/// </summary>
	public void Clear()
	{
		currentSelectId = 0;
		currentAppearanceConfig = null;
		currentConstructingBuildings = null;
		spritePool = null;
		_buildingConfigs.Clear();
		taskIdDic.Clear();
		_sinlgeBuildings.Clear();
		_multipleBuildings.Clear();
		_publicTriggers.Clear();
		_buildingTriggerDic.Clear();
		_bluePrints.Clear();
		currentSelectTaskId = 0;
		currentSelectBuildingId = 0;
		selectIndex = 0;
		IsFirstEnter = false;
	}
}
