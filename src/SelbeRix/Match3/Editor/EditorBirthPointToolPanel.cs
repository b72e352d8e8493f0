/*
 * Keeps a row of numbered icons, one for each birth point pattern of the active brush type, in
 * step with the editor's birth point manager. A brush change rebuilds the row from the level's
 * weight, loop-order or henhouse pattern list. The manager's create, delete and selection events
 * add, remove or select single entries. A left click on an icon sends its position back to the
 * manager as the selected index, and OnGUI frames the current entry in white. Row position, label
 * text and the manager's index all refer to the same order.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace SelbeRix.Match3.Editor
{
	public class EditorBirthPointToolPanel : MonoBehaviour
	{
		private List<Image> m_chip_menu = new List<Image>(); //Chipmenu的数据
		public Font _font;

		private Transform _menu_root;
		private GameObject _currentSelect;
		/// <summary>
		/// Brush type from the last OnBrushChange; it picks the sprite and name prefix of new
		/// entries and filters delete events.
		/// </summary>
		private EChipType _currentBrithPointType;

		private void Start()
		{
			EditorBrush.OnBrushChange += OnBrushChange;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnCreatPointWeight += AddBrithPointMenu;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnDeletePointWeight += DeleteChipMenu;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnSelectChanege += OnSelectChanege;

			_menu_root = transform.Find("Viewport/Content");
		}

		private void OnDestroy()
		{
			EditorBrush.OnBrushChange -= OnBrushChange;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnCreatPointWeight -= AddBrithPointMenu;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnDeletePointWeight -= DeleteChipMenu;
			SingletonBase<EditorBrithPointMgr>.GetInstance().OnSelectChanege -= OnSelectChanege;
		}

		private void DeleteChipMenu(int index, EChipType type)
		{
			// A delete for another brush type, or one arriving with no entries, changes nothing.
			if (type != _currentBrithPointType || m_chip_menu.Count < 1)
			{
				return ;
			}
			
			if (m_chip_menu.Count > 0)
			{
				GameObject.DestroyImmediate(m_chip_menu[0].gameObject);
				m_chip_menu.Remove(m_chip_menu[0]);
			}

			// Labels are renumbered from 0 so each again matches its position; e.g. after one of
			// three entries goes, the rest read 0 and 1.
			for (int i = 0; i < m_chip_menu.Count; i++)
			{
				m_chip_menu[i].transform.Find("index").GetComponent<Text>().text = i.ToString();
			}
		}

		private void OnSelectChanege(int index)
		{
			// index must be a valid position in the current row.
			_currentSelect = m_chip_menu[index].gameObject;
		}

		private void AddBrithPointMenu(PBBirthPattern point, bool iscreate)
		{
			if (SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup == null)
			{
				return;
			}
			
			//list index
			int t_index = SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup.Count - 1;
			// The manager already holds the new point, so Count - 1 is its position; e.g. with
			// three points in the group the entry gets suffix 2 and label 2.
			Image t_menu = (new GameObject(string.Format("{0}{1}", _currentBrithPointType.ToString(), t_index), typeof(Image))).GetComponent<Image>();
			m_chip_menu.Add(t_menu);

			t_menu.gameObject.SetActive(true);
			t_menu.transform.SetParent(_menu_root);
			t_menu.transform.position = Vector3.zero;
			t_menu.transform.localScale = Vector3.one;
			
			//特殊图片
			var t_menu_sprites = EditorChipResourceMgr.GetInstance().GetSpritesRes(_currentBrithPointType);
			t_menu.sprite = t_menu_sprites[0];

			EventTrigger trigger = t_menu.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback = new EventTrigger.TriggerEvent();
			// The pointer button is cast to the editor's mouse enum, and MouseEvent acts only on a
			// left click.
			entry.callback.AddListener((BaseEventData evt) =>
			{
					PointerEventData pevent = evt as PointerEventData;
					MouseEvent((eEditorSimulateMouseButton)pevent.button, t_menu); 
			});

			trigger.triggers.Add(entry);

			Text t_txt = (new GameObject("index", typeof(Text))).GetComponent<Text>();
			t_txt.transform.SetParent(t_menu.transform);
			t_txt.transform.position = Vector3.zero;
			t_txt.transform.localScale = Vector3.one;
			t_txt.font = _font;
			t_txt.alignment = TextAnchor.MiddleCenter;
			t_txt.fontSize = 25;
			t_txt.text = t_index.ToString();

			_currentSelect = t_menu.gameObject;
		}

		private void CreatChipMenu(List<PBBirthPattern> currentBrithPoint, EChipType type)
		{
			// A null or empty list returns before the old entries are touched.
			if (currentBrithPoint == null || currentBrithPoint.Count <1)
			{
				return;
			}
			if (m_chip_menu != null || m_chip_menu.Count > 0)
			{
				for (int i = 0; i < m_chip_menu.Count; i++)
				{
					GameObject.DestroyImmediate(m_chip_menu[i]);
					m_chip_menu.Remove(m_chip_menu[i]);
				}
			}

			// One icon per pattern, named with the type and its position and labelled with that
			// position, so labels run from 0 to Count - 1.
			for (int i = 0; i < currentBrithPoint.Count; i++)
			{
				Image t_menu = (new GameObject(string.Format("{0}{1}", type.ToString(), i), typeof(Image))).GetComponent<Image>();
				m_chip_menu.Add(t_menu);
				t_menu.gameObject.SetActive(true);
				t_menu.transform.SetParent(_menu_root);
				t_menu.transform.position = Vector3.zero;
				t_menu.transform.localScale = Vector3.one;

				var t_menu_sprites = EditorChipResourceMgr.GetInstance().GetSpritesRes(type);
				t_menu.sprite = t_menu_sprites[0];

				EventTrigger trigger = t_menu.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback = new EventTrigger.TriggerEvent();
				entry.callback.AddListener((BaseEventData evt) =>
				{
					PointerEventData pevent = evt as PointerEventData;
					MouseEvent((eEditorSimulateMouseButton)pevent.button, t_menu);
				});

				trigger.triggers.Add(entry);

				Text t_txt = (new GameObject("index", typeof(Text))).GetComponent<Text>();
				t_txt.transform.SetParent(t_menu.transform);
				t_txt.transform.position = Vector3.zero;
				t_txt.transform.localScale = Vector3.one;
				t_txt.font = _font;
				t_txt.alignment = TextAnchor.MiddleCenter;
				t_txt.fontSize = 25;
				t_txt.text = i.ToString();
				
			}
			int t_selected_index = SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index;
			// The manager's _select_index is only used when it is inside the list just built.
			if (t_selected_index >= 0 && t_selected_index < m_chip_menu.Count)
			{
				_currentSelect = m_chip_menu[t_selected_index].gameObject;
			}
		}

		private void MouseEvent(eEditorSimulateMouseButton mouse, Image menu)
		{
			// The loop finds the clicked icon's position and passes it to the manager as the
			// selected index.
			if(eEditorSimulateMouseButton.Left == mouse)
			{
				_currentSelect = menu.gameObject;

				for (int i = 0; i < m_chip_menu.Count; i++)
				{
					if (menu == m_chip_menu[i])
					{
						SingletonBase<EditorBrithPointMgr>.GetInstance().SetSelectedIndex(i);
					}
				}
			}
		}
		
		private void OnBrushChange(EditorBrush oldbrush, EditorBrush newburhs)
		{
			// The row is cleared first, so a null brush or any other brush type leaves it empty.
			DstroyAllMenu();
			if  (newburhs == null)
			{
				return;
			}

			_currentBrithPointType = newburhs.BrushType;
			// Each of these three types reads its own pattern list from the current level.
			if (EChipType.CT_BirthPointWeight == newburhs.BrushType)
			{
				_menu_root.gameObject.SetActive(true);
				CreatChipMenu(EditorLevelDataMgr.GetInstance().CurrentLevel.level_weight_bp, _currentBrithPointType);
			}
			else if (EChipType.CT_BirthPointLoop == newburhs.BrushType)
			{
				_menu_root.gameObject.SetActive(true);
				CreatChipMenu(EditorLevelDataMgr.GetInstance().CurrentLevel.level_order_bp, _currentBrithPointType);
			}
			else if (EChipType.CT_Henhouse == newburhs.BrushType)
			{
				_menu_root.gameObject.SetActive(true);
				CreatChipMenu(EditorLevelDataMgr.GetInstance().CurrentLevel.GetHenhouseBirthPatternList(), _currentBrithPointType);
			}
		}

		private void DstroyAllMenu()
		{
			if (m_chip_menu != null)
			{
				for (int i = 0; i < m_chip_menu.Count; i++)
				{
					var obj = m_chip_menu[i].gameObject;
					// DestroyImmediate removes each object within this call, so a CreatChipMenu
					// that follows fills a content with no old icons left in it.
					GameObject.DestroyImmediate(obj);
				}
				m_chip_menu.Clear();
			}
		}
		
		void OnGUI()
		{
			if (_currentSelect != null)
			{
				RectTransform t_rt = _currentSelect.GetComponent<RectTransform>();
				Rect t_rect = t_rt.rect;
				// The rect's corner goes from local to world space, then to screen space through
				// the editor UI camera, before the frame is drawn.
				t_rect.position = t_rt.TransformPoint(t_rect.position);
				t_rect.position = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, t_rect.position);
				EditorDrawUtils.DrawQuad(t_rect, Color.white, true);
			}
		}
	}
}
