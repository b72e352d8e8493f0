/*
 * Shows a scrollable row of clickable entries, one per birth pattern of the current random-chip
 * brush type, and keeps it in step with the level data. A brush change rebuilds the whole list.
 * Events from the manager add, remove or reselect entries, and a left click sends the entry's
 * position back to the manager as the selected index. An entry's position in m_chip_menu is what
 * ties it to a pattern, so the list order must match the manager's group order. OnGUI draws a
 * white frame around the entry held in _currentSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3.Editor
{
	/// <summary>
	/// RandomChip 编辑工具配置面板
	/// </summary>
	public class EditorRandomChipToolPanel : MonoBehaviour
	{
		public Font _font;

		private Transform _menu_root;

		/// <summary>
		/// The entry that OnGUI frames; while it is null nothing is drawn.
		/// </summary>
		private GameObject _currentSelect;

		/// <summary>
		/// The brush type the list was last built for. It is set only for CT_InitRandom or
		/// CT_InitGroup and is used to filter delete events and to pick entry names and sprites.
		/// </summary>
		private EChipType _currentBrithPointType;

		/// <summary>
		/// Menu entries in display order; entry i stands for pattern i, and its child label shows
		/// i.
		/// </summary>
		List<Image> m_chip_menu = new List<Image>();

		void Start()
		{
			// These subscriptions are paired with the removals in OnDestroy, so the static brush
			// event and the singleton manager stop calling into a destroyed panel.
			EditorBrush.OnBrushChange += OnBrushChange;
			SingletonBase<EditorRandomChipManager>.GetInstance().OnCreatRandomChip += AddRandomChipMenu;
			SingletonBase<EditorRandomChipManager>.GetInstance().OnDeleteRandomChip += DeleteChipMenu;
			SingletonBase<EditorRandomChipManager>.GetInstance().OnSelectChanege += OnSelectChanege;

			_menu_root = transform.Find("Viewport/Content");
		}

		void OnDestroy()
		{
			EditorBrush.OnBrushChange -= OnBrushChange;
			SingletonBase<EditorRandomChipManager>.GetInstance().OnCreatRandomChip -= AddRandomChipMenu;
			SingletonBase<EditorRandomChipManager>.GetInstance().OnDeleteRandomChip -= DeleteChipMenu;
			SingletonBase<EditorRandomChipManager>.GetInstance().OnSelectChanege -= OnSelectChanege;
		}

		private void DeleteChipMenu(int index, EChipType type)
		{
			// A delete for another brush type, or a delete on an empty list, is ignored.
			if (type != _currentBrithPointType || m_chip_menu.Count < 1) return;

			if (m_chip_menu.Count > 0)
			{
				Object.DestroyImmediate(m_chip_menu[0].gameObject);
				m_chip_menu.Remove(m_chip_menu[0]);
			}

			// After a removal the labels are rewritten from 0, so each shown number again equals
			// the entry's list position; for example, labels 0,1,2 become 0,1.
			for (int i = 0; i < m_chip_menu.Count; ++i)
			{
				Text text = m_chip_menu[i].transform.Find("index").GetComponent<Text>();
				text.text = i.ToString();
			}
		}

		/// <summary>
		/// 增加选项菜单
		/// </summary>
		private void AddRandomChipMenu(PBBirthPattern point, bool iscreate)
		{
			// With no selected group there is no pattern to show.
			if (SingletonBase<EditorRandomChipManager>.GetInstance().m_selectgroup == null)
				return;

			// The manager has already appended the new pattern, so its number is the last group
			// index: with 3 patterns in the group, the new entry is labelled 2.
			int index = SingletonBase<EditorRandomChipManager>.GetInstance().m_selectgroup.Count - 1;
			Image chip_menu = new GameObject(string.Format("{0}{1}", _currentBrithPointType.ToString(), index), typeof(Image)).GetComponent<Image>();
			m_chip_menu.Add(chip_menu);
			chip_menu.gameObject.SetActive(true);
			chip_menu.transform.SetParent(_menu_root);
			chip_menu.transform.position = Vector3.zero;
			chip_menu.transform.localScale = Vector3.one;
			Sprite[] sprites = SingletonBase<EditorChipResourceMgr>.GetInstance().GetSpritesRes(_currentBrithPointType);
			chip_menu.sprite = sprites[0];
			EventTrigger trigger = chip_menu.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback = new EventTrigger.TriggerEvent();
			// The closure captures this entry, so the click handler can find the entry's position
			// in m_chip_menu later.
			entry.callback.AddListener( delegate( BaseEventData evt )
			{
				PointerEventData data = evt as PointerEventData;
				MouseEvent((eEditorSimulateMouseButton)data.button, chip_menu);
			});
			trigger.triggers.Add(entry);

			Text index_text = new GameObject("index", typeof(Text)).GetComponent<Text>();
			index_text.transform.SetParent(chip_menu.transform);
			index_text.transform.position = Vector3.zero;
			index_text.transform.localScale = Vector3.one;
			index_text.font = _font;
			index_text.alignment = TextAnchor.MiddleCenter;
			index_text.fontSize = 25;
			index_text.text = index.ToString();

			// A newly added entry becomes the framed one.
			_currentSelect = chip_menu.gameObject;
		}

		/// <summary>
		/// 根据选择的类型创建菜单
		/// </summary>
		private void CreatChipMenu(List<PBBirthPattern> currentBrithPoint, EChipType type)
		{
			if (currentBrithPoint == null || currentBrithPoint.Count < 1)
				return;

			if (m_chip_menu != null || m_chip_menu.Count > 0)
			{
				for (int i = 0; i < m_chip_menu.Count; i++)
				{
					GameObject.DestroyImmediate(m_chip_menu[i]);
					m_chip_menu.Remove(m_chip_menu[i]);
				}
			}
			for (int i = 0; i < currentBrithPoint.Count; ++i)
			{
				Image chip_menu = new GameObject(string.Format("{0}{1}", type.ToString(), i), typeof(Image)).GetComponent<Image>();
				m_chip_menu.Add(chip_menu);
				chip_menu.gameObject.SetActive(true);
				chip_menu.transform.SetParent(_menu_root);
				chip_menu.transform.position = Vector3.zero;
				chip_menu.transform.localScale = Vector3.one;
				Sprite[] sprites = SingletonBase<EditorChipResourceMgr>.GetInstance().GetSpritesRes(type);
				chip_menu.sprite = sprites[0];
				EventTrigger trigger = chip_menu.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback = new EventTrigger.TriggerEvent();
				entry.callback.AddListener(delegate (BaseEventData evt)
				{
					PointerEventData data = evt as PointerEventData;
					MouseEvent((eEditorSimulateMouseButton)data.button, chip_menu);
				});
				trigger.triggers.Add(entry);

				Text index_text = new GameObject("index", typeof(Text)).GetComponent<Text>();
				index_text.transform.SetParent(chip_menu.transform);
				index_text.transform.position = Vector3.zero;
				index_text.transform.localScale = Vector3.one;
				index_text.font = _font;
				index_text.alignment = TextAnchor.MiddleCenter;
				index_text.fontSize = 25;
				index_text.text = i.ToString();
			}

			// Frames the entry the manager reports as selected; _select_index must lie within the
			// rebuilt list.
			int index = SingletonBase<EditorRandomChipManager>.GetInstance()._select_index;
			_currentSelect = m_chip_menu[index].gameObject;
		}

		/// <summary>
		/// 鼠标事件
		/// </summary>
		private void MouseEvent(eEditorSimulateMouseButton mouse, Image menu)
		{
			// Only the left button changes the selection. The loop finds the clicked entry's
			// position and reports it to the manager.
			if ((PointerEventData.InputButton)mouse == PointerEventData.InputButton.Left)
			{
				_currentSelect = menu.gameObject;
				for (int i = 0; i < m_chip_menu.Count; ++i)
				{
					if (menu == m_chip_menu[i])
					{
						SingletonBase<EditorRandomChipManager>.GetInstance().SetSelectedIndex(i);
					}
				}
			}
		}

		/// <summary>
		/// 监听刷子变化
		/// </summary>
		private void OnBrushChange(EditorBrush oldbrush, EditorBrush newburhs)
		{
			// Old entries are removed on every brush change, so only the two random-chip brush
			// types end up with a list.
			DstroyAllMenu();
			if (newburhs == null)
				return;

			if (newburhs.BrushType == EChipType.CT_InitRandom || newburhs.BrushType == EChipType.CT_InitGroup)
			{
				_currentBrithPointType = newburhs.BrushType;
				_menu_root.gameObject.SetActive(true);
				CreatChipMenu(SingletonBase<EditorLevelDataMgr>.GetInstance().GetChipTypyList(_currentBrithPointType), _currentBrithPointType);
			}
		}

		/// <summary>
		/// 删除所有菜单
		/// </summary>
		private void DstroyAllMenu()
		{
			if (m_chip_menu != null)
			{
				for (int i = 0; i < m_chip_menu.Count; ++i)
				{
					var chip_menu = m_chip_menu[i].gameObject;
					Object.DestroyImmediate(chip_menu);
				}
				// Clearing after the loop keeps the indices stable while the entries are
				// destroyed.
				m_chip_menu.Clear();
			}
		}

		private void OnSelectChanege(int index)
		{
			// The manager's index is used directly as a list position.
			_currentSelect = m_chip_menu[index].gameObject;
		}

		private void OnGUI()
		{
			if (_currentSelect != null)
			{
				RectTransform tran = _currentSelect.GetComponent<RectTransform>();
				// The rect is local to the entry. TransformPoint moves its corner to world space,
				// and WorldToScreenPoint with the editor UI camera turns that into screen
				// coordinates for drawing.
				Rect r = tran.rect;
				r.position = tran.TransformPoint(r.position);
				r.position = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, r.position);
				EditorDrawUtils.DrawQuad(r, Color.white);
			}
		}
	}
}
