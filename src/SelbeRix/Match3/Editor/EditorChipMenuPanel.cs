/*
 * Builds the editor's palette of chip tools and tracks which one is selected. Start fills a grid
 * with one cell per visible chip definition and wires each cell for click, hover tip and hover
 * exit. Clicks go to HandleMouse, which swaps the selected UIChipMenu and, for the gravity tool,
 * runs level-wide gravity actions. A click on the panel background deselects. The
 * E_Editor_ClearBrush client event resets the selection, the birth point brush type, the editor
 * brush and the gravity click count, and OnGUI frames the selected cell.
 */
using System;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
	public class EditorChipMenuPanel : MonoBehaviour
	{
		[NonSerialized]
		public UIChipMenu CurrentChipMenu;
		public GridLayoutGroup ContentGridLayoutGroup;

		private float _gridSize;
		/// <summary>
		/// Static count of left clicks on the gravity tool, shared by every instance and reset only
		/// in ClearSelect.
		/// </summary>
		public static int m_grivitytClick = 0;
		private float _screenScale = 1f;

		private void Awake()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(NetManagertoLua.GameEventID.E_Editor_ClearBrush, ClearSelect);
			// Ratio of the screen width to 1920, which OnGUI uses to scale the frame; e.g. a
			// screen 960 pixels wide gives 0.5.
			_screenScale = (float)Screen.width / 1920;
		}

		void Start()
		{
			#region Click Back
			EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback = new EventTrigger.TriggerEvent();
			entry.callback.AddListener((BaseEventData evt) => {
				CancelSelect();
			});
			trigger.triggers.Add(entry);
			#endregion

			_gridSize = EditorUIConfig.Inst.GridSizeInMenu;
			ContentGridLayoutGroup.cellSize = new Vector2(_gridSize, _gridSize);

			// Each cell copies this prefab; a UIChipMenu is added when the prefab has none, and
			// its ChipTool is looked up by chip id.
			var gridchip = Resources.Load("Extension/GridChipDrawer") as GameObject;
			foreach (var chip in EditorChipResourceMgr.GetInstance().m_chip_editordefin.chips)
			{
				if (!chip.visable)
					continue;
				var chipInst = Instantiate(gridchip);
				var menu = chipInst.GetComponent<UIChipMenu>();
				if (menu == null)
				{
					menu = chipInst.AddComponent<UIChipMenu>();
				}
				menu.ChipTool = EditorChipResourceMgr.GetInstance().GetChipByID(chip.chip_id);
				chipInst.transform.SetParent(ContentGridLayoutGroup.transform);
				chipInst.transform.localScale = Vector3.one;
				chipInst.name = EditorChipResourceMgr.GetInstance().GetEditorTipName(chip.chip_id);

				//Click
				EventTrigger cmtrigger = chipInst.AddComponent<EventTrigger>();
				EventTrigger.Entry cmentry = new EventTrigger.Entry();
				cmentry.eventID = EventTriggerType.PointerClick;
				cmentry.callback = new EventTrigger.TriggerEvent();
				cmentry.callback.AddListener((BaseEventData evt) => { 
					PointerEventData pevent = evt as PointerEventData;
					UIChipMenu tmenu = chipInst.GetComponent<UIChipMenu>();
					HandleMouse((eEditorSimulateMouseButton)pevent.button, tmenu); 
				});
				cmtrigger.triggers.Add(cmentry);

				//Tips
				EventTrigger.Entry enterentry = new EventTrigger.Entry();
				enterentry.eventID = EventTriggerType.PointerEnter;
				enterentry.callback = new EventTrigger.TriggerEvent();
				enterentry.callback.AddListener((BaseEventData evt) => {
					UIChipMenu tmenu = chipInst.GetComponent<UIChipMenu>();
					// The tip is placed at the cell's screen position, taken through the editor UI
					// camera.
					Vector2 pos = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, tmenu.transform.position);
					EditorMainWindow.Inst.ShowTip(EditorChipResourceMgr.GetInstance().GetEditorTipName(tmenu.ChipTool.chip_id), pos); });
				cmtrigger.triggers.Add(enterentry);

				EventTrigger.Entry exitentry = new EventTrigger.Entry();
				exitentry.eventID = EventTriggerType.PointerExit;
				exitentry.callback = new EventTrigger.TriggerEvent();
				exitentry.callback.AddListener((BaseEventData evt) => { EditorMainWindow.Inst.HideTip(); });
				cmtrigger.triggers.Add(exitentry);
			}
		}

		void OnDestroy()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(NetManagertoLua.GameEventID.E_Editor_ClearBrush, ClearSelect, true);
		}

		public void HandleMouse(eEditorSimulateMouseButton evt, UIChipMenu chip)
		{
			if (evt == eEditorSimulateMouseButton.Left)
			{
				if (CurrentChipMenu != chip) {
					if (CurrentChipMenu != null)
						CurrentChipMenu.OnUnSelect(this, this);
					CurrentChipMenu = chip;
					if (CurrentChipMenu != null)
						CurrentChipMenu.OnSelect(evt, this, this);
				}
				// Counted from the last reset, the first gravity left click only selects, the
				// second sets default gravity and the third and later set all gravity; switching
				// to the gravity tool counts too.
				if (CurrentChipMenu.ChipTool.chip_type == Config.EChipType.CT_Gravity)
				{
					if (m_grivitytClick == 1)
					{
						EditorLevelDataMgr.GetInstance().SetGravityDefault();
					}
					else if (m_grivitytClick > 1)
					{
						EditorLevelDataMgr.GetInstance().SetAllGravity();
					}
					m_grivitytClick = m_grivitytClick + 1;
				}
			}
			else if (evt == eEditorSimulateMouseButton.Right)
			{
				// A right click on the selected cell goes to its OnSelectMouseClick; on another
				// cell it switches the selection as a left click does.
				if (CurrentChipMenu == chip)
				{
					CurrentChipMenu.OnSelectMouseClick(evt, this, this);
				}
				else if (CurrentChipMenu != chip)
				{
					if (CurrentChipMenu != null)
						CurrentChipMenu.OnUnSelect(this, this);
					CurrentChipMenu = chip;
					if (CurrentChipMenu != null)
						CurrentChipMenu.OnSelect(evt, this, this);
				}
				if (CurrentChipMenu.ChipTool.chip_type == Config.EChipType.CT_Gravity)
				{
					// Each right click on the gravity tool flips the static flag and shows or
					// hides gravity on the level; ClearSelect leaves this flag as it is.
					GravityShow = !GravityShow;
					EditorLevelDataMgr.GetInstance().ShowGravity(GravityShow);
				}

			}
		}

		private static bool GravityShow = false;

		/// <summary>
		/// Unlike ClearSelect, this only deselects and keeps the brush and the gravity count.
		/// </summary>
		private void CancelSelect()
		{
			if (CurrentChipMenu != null)
			{
				CurrentChipMenu.OnUnSelect(this, this);
				CurrentChipMenu = null;
			}
		}
		
		void OnGUI()
		{
			// Drawn only on Repaint; the rect goes from local to world to screen space, and its
			// size is scaled by _screenScale.
			if (Event.current.type == EventType.Repaint && CurrentChipMenu != null)
			{
				RectTransform rt = CurrentChipMenu.GetComponent<RectTransform>();
				Rect t_rect = rt.rect;
				t_rect.position = rt.TransformPoint(t_rect.position);
				t_rect.position = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, t_rect.position);
				t_rect.size *= _screenScale;
				EditorDrawUtils.DrawQuad(t_rect, Color.white, true);
			}
		}

		//ClientEvent
		private void ClearSelect(ClientEvent p_event)
		{
			if (CurrentChipMenu != null)
			{
				CurrentChipMenu.OnUnSelect(this, this);
			}
			SingletonBase<EditorBrithPointMgr>.GetInstance()._currentBrushType = Config.EChipType.CT_None;
			EditorBrush.ClearSelect();
			CurrentChipMenu = null;
			// Resetting to 0 makes the next gravity clicks start the sequence again.
			m_grivitytClick = 0;
		}
	}
}
