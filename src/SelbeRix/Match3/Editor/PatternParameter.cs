/*
 * One pattern row in the birth-point panel. It shows icons for the pattern's chips, with a weight
 * label under the weight brush, and turns right clicks on an icon into removal requests to
 * EditorBrithPointMgr. The panel sets m_del_btn, text_font and the index and calls Init and
 * SetChip before Start has run, so SetChip and SetIndx manage without Start's lookups. The
 * manager's remove and weight events reach every row: removal checks pattern_index, weight updates
 * do not.
 */
using SelbeRix.Config;
using SelbeRix.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
	public class PatternParameter : MonoBehaviour
	{
		[NonSerialized]
		public Button m_del_btn;

		[NonSerialized]
		public int pattern_index;

		[NonSerialized]
		public Font text_font;

		private Transform root;

		/// <summary>
		/// Per chip id, a list of icons, because the same id can be added more than once. Removal
		/// takes the newest.
		/// </summary>
		public Dictionary<uint, List<GameObject>> chips = new Dictionary<uint, List<GameObject>>();

		/// <summary>
		/// One label per chip id, made only for chips whose own type is CT_BirthPointWeight.
		/// </summary>
		public Dictionary<uint, Text> chip_weight = new Dictionary<uint, Text>();

		/// <summary>
		/// Set by the panel so that only the selected row can open the weight settings.
		/// </summary>
		public bool canbeset;

		private Button random_btn;

		private RectTransform m_RTrans;

		private uint _currentrightClik_id;

		private Text _groupIndx;

		private void Start()
		{
			m_RTrans = base.transform.Find("pattern_chips").GetComponent<RectTransform>();
			root = base.transform.Find("pattern_chips");
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnRemoveChip += OnRemoveChip;
			_groupIndx = base.transform.Find("select_toggle/Background/Label").GetComponent<Text>();
			random_btn = base.transform.Find("set_btn").GetComponent<Button>();
			// The weight set button is shown only under the weight brush.
			if (SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType == EChipType.CT_BirthPointWeight)
			{
				random_btn.gameObject.SetActive(value: true);
				random_btn.onClick.AddListener(ShowWeightSet);
			}
			else
			{
				random_btn.gameObject.SetActive(value: false);
			}
		}

		private void OnDestroy()
		{
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnRemoveChip -= OnRemoveChip;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnWeightChaege -= ChanegeWeight;
		}

		/// <summary>
		/// Must run after m_del_btn is set. The weight subscription made here is removed in
		/// OnDestroy.
		/// </summary>
		public void Init()
		{
			m_del_btn.onClick.AddListener(DeleteParameter);
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnWeightChaege += ChanegeWeight;
		}

		private void DeleteParameter()
		{
			SingletonBase<EditorBrithPointMgr>.GetInstance().DeleteWeightPoint(pattern_index);
		}

		public void RefreshWeight(uint chip_id, int wight)
		{
			if (chip_weight.ContainsKey(chip_id))
			{
				chip_weight[chip_id].text = wight.ToString();
			}
		}

		/// <summary>
		/// The panel adds palette chips with the default weight of 100 and loaded chips with their
		/// stored weight.
		/// </summary>
		public void SetChip(uint chip_id, int wight = 100)
		{
			GameObject gameObject = new GameObject(chip_id.ToString(), typeof(Image));
			gameObject.GetComponent<Image>().sprite = SingletonBase<EditorChipResourceMgr>.GetInstance().GetEditorChipMenuIcon(chip_id);
			if (root == null)
			{
				root = base.transform.Find("pattern_chips");
			}
			gameObject.transform.SetParent(root);
			gameObject.transform.localScale = Vector3.one;
			PBChip chipByID = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(chip_id);
			if (chipByID.chip_type == EChipType.CT_BirthPointWeight)
			{
				Text component = new GameObject("weight", typeof(Text)).GetComponent<Text>();
				component.rectTransform.SetParent(gameObject.transform);
				component.font = text_font;
				component.fontSize = 20;
				component.text = wight.ToString();
				component.alignment = TextAnchor.LowerCenter;
				// Anchors from zero to one with a zero size delta make the label fill its icon,
				// and with raycastTarget off, clicks reach the icon.
				component.transform.position = Vector3.zero;
				component.rectTransform.anchorMin = Vector2.zero;
				component.rectTransform.anchorMax = Vector2.one;
				component.raycastTarget = false;
				component.rectTransform.localScale = Vector3.one;
				component.rectTransform.sizeDelta = Vector2.zero;
				component.gameObject.SetActive(value: true);
				chip_weight.Add(chip_id, component);
			}
			EventTrigger eventTrigger = gameObject.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			entry.callback.AddListener(delegate(BaseEventData evt)
			{
				PointerEventData pointerEventData = evt as PointerEventData;
				HandleMouse((eEditorSimulateMouseButton)pointerEventData.button, chip_id);
			});
			eventTrigger.triggers.Add(entry);
			// Appends to the id's list, creating the list on first use.
			if (chips.ContainsKey(chip_id))
			{
				chips[chip_id].Add(gameObject);
				return;
			}
			chips[chip_id] = new List<GameObject>();
			chips[chip_id].Add(gameObject);
		}

		private void LateUpdate()
		{
			StartCoroutine("UpdateLayout");
		}

		/// <summary>
		/// Rebuilds the layout now and waits for the end of the frame. While the width is still 0,
		/// it logs the width and rebuilds again each frame.
		/// </summary>
		private IEnumerator UpdateLayout()
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_RTrans);
			yield return new WaitForEndOfFrame();
			Vector3 vecScale = m_RTrans.localScale;
			float width = m_RTrans.rect.width;
			float height = m_RTrans.rect.height;
			while (m_RTrans.rect.width == 0f)
			{
				DebugWrapper.GetInstance().Log(m_RTrans.rect.width);
				LayoutRebuilder.ForceRebuildLayoutImmediate(m_RTrans);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Right clicks only. Icons get pointer events only while Selected(true) has turned on
		/// their raycastTarget.
		/// </summary>
		private void HandleMouse(eEditorSimulateMouseButton button, uint chip_id)
		{
			if (button == eEditorSimulateMouseButton.Right)
			{
				SingletonBase<EditorBrithPointMgr>.GetInstance().RemoveChip(pattern_index, chip_id);
			}
		}

		public void Selected(bool is_seleced)
		{
			foreach (List<GameObject> value in chips.Values)
			{
				for (int i = 0; i < value.Count; i++)
				{
					value[i].GetComponent<Image>().raycastTarget = is_seleced;
				}
			}
		}

		/// <summary>
		/// Rows with another pattern_index ignore the event. With two icons of id 5, one is removed
		/// and one stays. The removed icon is hidden at once and destroyed after 1 second. Dropping
		/// the label entry stops later weight updates for that id.
		/// </summary>
		public void OnRemoveChip(int index, uint chip_id)
		{
			if (index != pattern_index)
			{
				return;
			}
			GameObject gameObject = null;
			if (chips.ContainsKey(chip_id))
			{
				gameObject = chips[chip_id][chips[chip_id].Count - 1];
				chips[chip_id].Remove(gameObject);
			}
			if (chip_weight.ContainsKey(chip_id))
			{
				chip_weight.Remove(chip_id);
			}
			if (gameObject != null)
			{
				gameObject.SetActive(value: false);
				UnityEngine.Object.DestroyObject(gameObject, 1f);
			}
		}

		/// <summary>
		/// No pattern index is checked, so every row that holds a label for chip_id shows the new
		/// weight.
		/// </summary>
		private void ChanegeWeight(uint chip_id, int weight)
		{
			if (chip_weight.ContainsKey(chip_id))
			{
				chip_weight[chip_id].text = weight.ToString();
			}
		}

		/// <summary>
		/// Acts only for the selected row. It reads the current level's level_weight_bp at
		/// pattern_index and shows a tip when that entry is null or has no chips; otherwise it
		/// opens the chance settings UI.
		/// </summary>
		private void ShowWeightSet()
		{
			if (chips.Count < 0 || chips == null || !canbeset)
			{
				return;
			}
			if (SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp[pattern_index] == null || SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp[pattern_index].chips.Count < 1)
			{
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowTip("not have chips", is_second: true);
			}
			else
			{
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIChanceSetting");
			}
		}

		/// <summary>
		/// The label text is "P_" plus the index, so index 2 shows "P_2". The coroutine waits for
		/// the label, which is found only in Start.
		/// </summary>
		public void SetIndx(int P_index)
		{
			pattern_index = P_index;
			string group_index = "P_" + pattern_index;
			StartCoroutine(SetIndexText(group_index));
		}

		private IEnumerator SetIndexText(string group_index)
		{
			while (_groupIndx == null)
			{
				yield return 0;
			}
			_groupIndx.text = group_index;
		}
	}
}
