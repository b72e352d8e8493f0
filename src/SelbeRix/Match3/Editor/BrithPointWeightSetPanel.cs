/*
 * Shows the birth-pattern groups of the current level as rows, along with a palette of chip icons
 * that are birthable and have a menu icon, and keeps both in step with the EditorBrithPointMgr
 * singleton. User actions only call into the manager: the add button, a toggle click or a left
 * click on the palette. The manager's events (create, delete, select change, add chip, remove
 * chip) then make the visible changes here. Start must run first, because it finds the UI nodes,
 * builds the palette and subscribes. Existing patterns are loaded by a coroutine once the
 * manager's m_selectgroup is non-null.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
	public class BrithPointWeightSetPanel : UIBase
	{
		public Font text_style;

		private Button m_AddBtn;

		private GameObject m_template;

		private Transform chips_root;

		private Button m_closeBtn;

		private Text m_title;

		/// <summary>
		/// Palette icons keyed by chip id. They are built once in InitChips and afterwards only
		/// shown or hidden.
		/// </summary>
		private Dictionary<uint, GameObject> chips = new Dictionary<uint, GameObject>();

		/// <summary>
		/// Parallel to parmeters: entry i in both lists belongs to manager pattern i, and the two
		/// are always added and removed together.
		/// </summary>
		private List<Toggle> toggles = new List<Toggle>();

		private List<PatternParameter> parmeters = new List<PatternParameter>();

		/// <summary>
		/// Row chosen by the last OnSelectChanege; AddChip and OnRefreshWeight write into it.
		/// </summary>
		private PatternParameter _currentParmeter;

		/// <summary>
		/// Stays null until a row is first selected, and palette clicks are ignored until then.
		/// </summary>
		private Toggle _activeToggle;

		private void Start()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(NetManagertoLua.GameEventID.E_Editor_EndWeightSetting, OnRefreshWeight);
			m_AddBtn = base.transform.Find("loop/pattern/Viewport/Content/Button").GetComponent<Button>();
			m_closeBtn = base.transform.Find("loop/close_btn").GetComponent<Button>();
			m_template = base.transform.Find("loop/pattern/Viewport/Content/pattern_prefab").gameObject;
			chips_root = base.transform.Find("loop/chips");
			m_title = base.transform.Find("loop/Image/Text").GetComponent<Text>();
			// Picks the title from the current brush type; any other type keeps the prefab's text.
			if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointWeight)
			{
				m_title.text = "BirthPointWeight";
			}
			else if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointLoop)
			{
				m_title.text = "BirthPointQueue";
			}
			else if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_Henhouse)
			{
				m_title.text = "Hehouse";
			}
			// The palette is built before the selection handler is subscribed, so OnSelectChanege
			// can show and hide icons that already exist.
			InitChips();
			m_AddBtn.onClick.AddListener(AddNewPattern);
			m_closeBtn.onClick.AddListener(Close);
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnCreatPointWeight += OnCreatBrithPointWeight;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnDeletePointWeight += OnDeletePointWeight;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnSelectChanege += OnSelectChanege;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnAddChip += AddChip;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnRemoveChip += RemoveChip;
			StartCoroutine(ReflectionDate());
		}

		public void Close()
		{
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowGridPanel(true);
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("brithpoint_weightPanel");
		}

		private void AddNewPattern()
		{
			SingletonBase<EditorBrithPointMgr>.GetInstance().CreatWeightPoint();
		}

		/// <summary>
		/// Clones the row template and wires its delete button, font, index, chips and toggle. If
		/// iscreate is true, the new last row is selected; otherwise the manager's _select_index is
		/// selected again.
		/// </summary>
		private void OnCreatBrithPointWeight(PBBirthPattern Point, bool iscreate)
		{
			if (m_template == null)
			{
				m_template = base.transform.Find("loop/pattern/Viewport/Content/pattern_prefab").gameObject;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(m_template, m_template.transform.parent);
			int childCount = m_template.transform.parent.childCount;
			// The clone is added as the last child; moving it to childCount-2 puts it just ahead
			// of the previously last child. With 4 children after cloning, the row goes to index 2
			// and the old last child stays at 3.
			gameObject.transform.SetSiblingIndex(childCount - 2);
			gameObject.SetActive(value: true);
			PatternParameter patternParameter = gameObject.AddComponent<PatternParameter>();
			patternParameter.m_del_btn = gameObject.transform.Find("delete_btn").GetComponent<Button>();
			// The index is taken before the row is added to parmeters, so it equals the row's list
			// position: the third row gets 2.
			patternParameter.SetIndx(parmeters.Count);
			patternParameter.text_font = text_style;
			patternParameter.Init();
			if (Point.chips != null)
			{
				for (int i = 0; i < Point.chips.Count; i++)
				{
					patternParameter.SetChip(Point.chips[i].chip_id, (int)Point.chips[i].weight);
				}
			}
			Toggle t_toggle = gameObject.transform.Find("select_toggle").GetComponent<Toggle>();
			toggles.Add(t_toggle);
			parmeters.Add(patternParameter);
			int num = 0;
			// For loaded patterns this is the manager's current selection, not the row just built.
			num = ((!iscreate) ? SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index : (toggles.Count - 1));
			for (int j = 0; j < toggles.Count; j++)
			{
				if (j == num)
				{
					toggles[j].isOn = true;
					// The call is made explicitly because the new toggle's listener is attached
					// only after this loop.
					OnToggleClick(toggles[j], value: true);
				}
				else
				{
					toggles[j].isOn = false;
				}
			}
			t_toggle.onValueChanged.AddListener(delegate(bool value)
			{
				OnToggleClick(t_toggle, value);
			});
		}

		/// <summary>
		/// Reacts only to a toggle turning on. It finds the toggle's list position i and asks the
		/// manager to select pattern i, and the result returns through OnSelectChanege.
		/// </summary>
		public void OnToggleClick(Toggle t_toggle, bool value)
		{
			if (value)
			{
				for (int i = 0; i < toggles.Count; i++)
				{
					if (toggles[i] == t_toggle)
					{
						_activeToggle = t_toggle;
						SingletonBase<EditorBrithPointMgr>.GetInstance().SelectWeightPoint(i);
					}
				}
			}
		}

		/// <summary>
		/// Adds one Image per chip that passes both checks, named by its tip name, with a
		/// pointer-down trigger. Dictionary.Add throws if two keys share a chip_id.
		/// </summary>
		private void InitChips()
		{
			foreach (PBChip key in SingletonBase<EditorChipResourceMgr>.GetInstance().chip_data_Editor.Keys)
			{
				if (!SingletonBase<EditorChipResourceMgr>.GetInstance().IsBirthable(key.chip_id))
				{
					continue;
				}
				Sprite editorChipMenuIcon = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorChipMenuIcon(key.chip_id);
				if (!(editorChipMenuIcon != null))
				{
					continue;
				}
				Image component = new GameObject(SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorTipName(key.chip_id), typeof(Image)).GetComponent<Image>();
				component.transform.SetParent(chips_root);
				component.transform.localScale = Vector3.one;
				component.sprite = editorChipMenuIcon;
				EventTrigger eventTrigger = component.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback = new EventTrigger.TriggerEvent();
				entry.callback.AddListener(delegate(BaseEventData evt)
				{
					PointerEventData pointerEventData2 = evt as PointerEventData;
					// The pointer button is cast straight to the editor mouse enum.
					HandleMouse((eEditorSimulateMouseButton)pointerEventData2.button, key.chip_id);
				});
				eventTrigger.triggers.Add(entry);
				chips.Add(key.chip_id, component.gameObject);
			}
		}

		/// <summary>
		/// Only a left click with a row selected adds the chip through the manager, which then
		/// raises OnAddChip back into AddChip.
		/// </summary>
		private void HandleMouse(eEditorSimulateMouseButton button, uint chip_id)
		{
			if (button == eEditorSimulateMouseButton.Left && !(_activeToggle == null))
			{
				SingletonBase<EditorBrithPointMgr>.GetInstance().AddWeightPointChip(chip_id);
			}
		}

		/// <summary>
		/// Turns off every row's icon hit-testing and weight button, then turns them on for the
		/// chosen row only. It shows the whole palette and, under the weight brush, hides the chips
		/// the row already holds.
		/// </summary>
		private void OnSelectChanege(int index)
		{
			_currentParmeter = parmeters[index];
			for (int i = 0; i < parmeters.Count; i++)
			{
				parmeters[i].Selected(is_seleced: false);
				parmeters[i].canbeset = false;
			}
			_currentParmeter.Selected(is_seleced: true);
			_currentParmeter.canbeset = true;
			foreach (uint key in chips.Keys)
			{
				chips[key].SetActive(value: true);
			}
			if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointWeight && (_currentParmeter != null || _currentParmeter.chips.Count > 0))
			{
				foreach (uint key2 in _currentParmeter.chips.Keys)
				{
					chips[key2].SetActive(value: false);
				}
			}
		}

		/// <summary>
		/// Removes the row at index from both lists, then renumbers the rest: deleting index 1 of
		/// three rows makes the old index 2 become 1. DestroyImmediate takes the row out of the
		/// hierarchy at once.
		/// </summary>
		private void OnDeletePointWeight(int index, EChipType type)
		{
			PatternParameter patternParameter = parmeters[index];
			// Deleting the selected row brings back every palette icon it had hidden.
			if (patternParameter == _currentParmeter)
			{
				foreach (uint key in chips.Keys)
				{
					chips[key].SetActive(value: true);
				}
			}
			parmeters.Remove(patternParameter);
			toggles.Remove(toggles[index]);
			UnityEngine.Object.DestroyImmediate(patternParameter.gameObject);
			for (int i = 0; i < parmeters.Count; i++)
			{
				parmeters[i].SetIndx(i);
			}
			// Selects the first remaining row; when none are left, the selection is not touched.
			if (toggles != null && toggles.Count > 0)
			{
				toggles[0].isOn = true;
				OnToggleClick(toggles[0], value: true);
			}
		}

		/// <summary>
		/// The index argument is not read. The chip goes into the current row with SetChip's
		/// default weight of 100.
		/// </summary>
		private void AddChip(int index, uint chip_id)
		{
			if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointWeight)
			{
				chips[chip_id].SetActive(value: false);
			}
			if (_currentParmeter != null)
			{
				_currentParmeter.SetChip(chip_id);
			}
		}

		/// <summary>
		/// Only shows the palette icon again. The row's own icon is removed by
		/// PatternParameter.OnRemoveChip, which subscribes to the same event.
		/// </summary>
		private void RemoveChip(int index, uint chip_id)
		{
			if (chips.ContainsKey(chip_id))
			{
				chips[chip_id].SetActive(value: true);
			}
		}

		/// <summary>
		/// Polls once a frame until the manager's group list exists, then builds a row for each
		/// pattern without moving the selection.
		/// </summary>
		private IEnumerator ReflectionDate()
		{
			while (SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup == null)
			{
				yield return 0;
			}
			for (int i = 0; i < SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup.Count; i++)
			{
				OnCreatBrithPointWeight(SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup[i], iscreate: false);
			}
			yield return 0;
		}

		private void OnDestroy()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(NetManagertoLua.GameEventID.E_Editor_EndWeightSetting, OnRefreshWeight, true);
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnCreatPointWeight -= OnCreatBrithPointWeight;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnDeletePointWeight -= OnDeletePointWeight;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnSelectChanege -= OnSelectChanege;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnAddChip -= AddChip;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnRemoveChip -= RemoveChip;
		}

		/// <summary>
		/// Reads the pattern at the manager's _select_index from the current level's
		/// level_weight_bp and copies each chip's weight, cast to int, into the current row's
		/// labels.
		/// </summary>
		private void OnRefreshWeight(ClientEvent p_eve)
		{
			PBBirthPattern pBBirthPattern = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp[SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index];
			if (pBBirthPattern.chips != null)
			{
				for (int i = 0; i < pBBirthPattern.chips.Count; i++)
				{
					_currentParmeter.RefreshWeight(pBBirthPattern.chips[i].chip_id, (int)pBBirthPattern.chips[i].weight);
				}
			}
		}
	}
}
