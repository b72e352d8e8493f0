/*
 * Editor panel for the birth patterns of the random-chip or init-group brush. It builds a palette
 * of the birthable chips that have a menu icon, plus one RandomChipParameter row per pattern, and
 * then follows EditorRandomChipManager through its events. User actions (add pattern, toggle a
 * row, left-click a palette chip) only call the manager, and the manager's events create, delete,
 * select and fill the rows. Chips the selected row already holds are hidden in the palette, so the
 * palette offers each chip once per pattern.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SelbeRix.Config;
using SelbeRix.Common;
namespace SelbeRix.Match3.Editor
{

    public class RandomChipSetPanel : UIBase
    {
        Button m_AddBtn;
        GameObject m_template;
        /// <summary>
        /// The palette, from chip id to its icon. InitChips fills it once.
        /// </summary>
        Dictionary<uint ,GameObject> chips = new Dictionary<uint,GameObject>();
        Transform chips_root;
        public Font text_style;

        Button m_closeBtn;

        /// <summary>
        /// toggles and parmeters are kept in row order, so position i in both lists is the pattern
        /// with index i.
        /// </summary>
        List<Toggle> toggles = new List<Toggle>();
        List<RandomChipParameter> parmeters = new List<RandomChipParameter>();

        Text m_title;

        RandomChipParameter _currentParmeter;

        Toggle _activeToggle;
        /// <summary>
        /// Subscribes to the manager's events, then waits for its pattern list before loading the
        /// existing rows. OnDestroy removes the same five handlers.
        /// </summary>
        void Start()
        {
            m_AddBtn = transform.Find("loop/pattern/Viewport/Content/Button").GetComponent<Button>();
            m_closeBtn = transform.Find("loop/close_btn").GetComponent<Button>();

			m_template = transform.Find("loop/pattern/Viewport/Content/pattern_prefab").gameObject;

            chips_root = transform.Find("loop/chips");

            m_title = transform.Find("loop/Image/Text").GetComponent<Text>();

            if (EditorRandomChipManager.GetInstance()._currentBrushType == EChipType.CT_InitGroup)
            {
                m_title.text = "InitGroupChips";
            }
            else
            {
                m_title.text = "InitRandomChips";
            }




			InitChips();

			m_AddBtn.onClick.AddListener(AddNewPattern);
			m_closeBtn.onClick.AddListener(Close);

			EditorRandomChipManager.GetInstance().OnCreatRandomChip += OnCreatRandomChip;
			EditorRandomChipManager.GetInstance().OnDeleteRandomChip += OnDeleteRandomChip;
			EditorRandomChipManager.GetInstance().OnSelectChanege += OnSelectChanege;
			EditorRandomChipManager.GetInstance().OnAddChip += AddChip;
			EditorRandomChipManager.GetInstance().OnRemoveChip += RemoveChip;

            StartCoroutine(ReflectionDate());
        }

        public void Close()
        {
            EditorUIMgr.GetInstance().HideUI("random_chipPanel", false, false);
        }

        void AddNewPattern()
        {
            EditorRandomChipManager.GetInstance().CreatRandomChip();
        }

       

		/// <summary>
		/// Builds a row from the hidden template, either for a newly created pattern (iscreate
		/// true) or for one loaded from the manager's list.
		/// </summary>
		void OnCreatRandomChip(PBBirthPattern Point, bool iscreate) 
		{
            if (m_template == null)
            {
                m_template = transform.Find("loop/pattern/Viewport/Content/pattern_prefab").gameObject;
            }

            GameObject t_play = GameObject.Instantiate(m_template, m_template.transform.parent);
            int count = m_template.transform.parent.childCount;
            // The clone is created as the last child, and count - 2 moves it one place up, ahead
            // of the previous last child. For example, with 3 children before the clone there are
            // 4 after it, and the clone goes to index 2.
            t_play.transform.SetSiblingIndex(count - 2);
            t_play.SetActive(true);

            RandomChipParameter t_p = t_play.AddComponent<RandomChipParameter>();
            t_p.m_del_btn = t_play.transform.Find("delete_btn").GetComponent<Button>();

            // The new row's index is the number of rows before it, so indices run from 0 to n-1 in
            // creation order.
            t_p.SetIndx(parmeters.Count);
            t_p.text_font = text_style;

            t_p.Init();
            // 更新显示
            if (Point.chips != null)
            {
                for (int i = 0; i < Point.chips.Count; i++)
                {
                    t_p.SetChip(Point.chips[i].chip_id, (int)Point.chips[i].weight);
                }
            }
            Toggle t_toggle = t_play.transform.Find("select_toggle").GetComponent<Toggle>();

            toggles.Add(t_toggle);
            parmeters.Add(t_p);

            // A new pattern becomes the selected one. For a loaded pattern, only the toggle at the
            // manager's _select_index is switched on, once that row exists.
            int index = 0;

            if (iscreate)
            {
                index = toggles.Count - 1;
            }
            else
            {
                index = EditorRandomChipManager.GetInstance()._select_index;
            }

            for (int i = 0; i < toggles.Count; i++)
            {
                if (i == index)
                {
                    toggles[i].isOn = true;
                    // OnToggleClick is called directly because the new toggle's listener is only
                    // added after this loop. Switching older toggles off fires their listeners,
                    // but OnToggleClick ignores false.
                    OnToggleClick(toggles[i], true);
                }
                else
                {
                    toggles[i].isOn = false;
                }
            }

            t_toggle.onValueChanged.AddListener((bool value) =>
            {
                OnToggleClick(t_toggle, value);
            });
		}

        /// <summary>
        /// Passes the toggle's list position to SelectRandomChip as the pattern index, and records
        /// it as the active toggle. A false value does nothing.
        /// </summary>
        public void OnToggleClick(Toggle t_toggle, bool value)
        { 
            if(value)
            {
                for (int i = 0; i < toggles.Count; i++)
                {
                    if (toggles[i] == t_toggle)
                    {
                        _activeToggle = t_toggle;
                        EditorRandomChipManager.GetInstance().SelectRandomChip(i);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one palette icon for each chip in chip_data_Editor that is birthable and has a menu
        /// icon. AddChip indexes chips directly, so it expects every chip it receives to be in this
        /// palette.
        /// </summary>
        void InitChips()
        { 
            foreach (var i in EditorChipResourceMgr.GetInstance().chip_data_Editor.Keys)
            {
                if (EditorChipResourceMgr.GetInstance().IsBirthable(i.chip_id))
                {
                    Sprite chip_icon = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(i.chip_id);
                    if (chip_icon != null)
                    {
                        GameObject temp = new GameObject(EditorChipResourceMgr.GetInstance().GetEditorTipName(i.chip_id), typeof(Image));
                        Image t_img = temp.GetComponent<Image>();
                        t_img.transform.SetParent(chips_root);
                        t_img.transform.localScale = Vector3.one;
                        t_img.sprite = chip_icon;

                        EventTrigger trigger = t_img.gameObject.AddComponent<EventTrigger>();
                        EventTrigger.Entry mouseClickEntry = new EventTrigger.Entry();

                        uint t_chip_id = i.chip_id;

                        mouseClickEntry.eventID = EventTriggerType.PointerClick;
                        mouseClickEntry.callback = new EventTrigger.TriggerEvent();
                        mouseClickEntry.callback.AddListener((evt) =>
                        {
                            PointerEventData mouseEvtData = evt as PointerEventData;
                            HandleMouse((eEditorSimulateMouseButton)mouseEvtData.button, t_chip_id);
                        });
                        trigger.triggers.Add(mouseClickEntry);
                        chips.Add(i.chip_id, t_img.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Only a left click adds a chip, and only after some row has been selected. No pattern
        /// index is passed, so the manager adds the chip to its own current selection.
        /// </summary>
        void HandleMouse(eEditorSimulateMouseButton button, uint chip_id)
        { 
            if (button == eEditorSimulateMouseButton.Left)
            {

                if (_activeToggle == null)
                {
                    return;
                }

                EditorRandomChipManager.GetInstance().AddRandomChip(chip_id);
            }

           
        }

        /// <summary>
        /// Marks only the chosen row as selected and settable, shows every palette chip, and then
        /// hides the chips that row already holds. For example, if pattern 1 holds chips 3 and 7,
        /// those two palette icons stay hidden while pattern 1 is selected.
        /// </summary>
        void OnSelectChanege(int index)
        {
            _currentParmeter = parmeters[index];

            for (int i = 0; i < parmeters.Count; i++)
            {
                parmeters[i].Selected(false);
                parmeters[i].canbeset = false;
            }
            _currentParmeter.Selected(true);
            _currentParmeter.canbeset = true;
            

            foreach (var t_cur in chips.Keys)
            {
                chips[t_cur].SetActive(true);
            }

            if (_currentParmeter != null || _currentParmeter.chips.Count > 0)
            {
                foreach (var t_cur in _currentParmeter.chips.Keys)
                {
                    chips[t_cur].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Removes the row and toggle at index and destroys the row, then renumbers the remaining
        /// rows so their indices again equal their list positions. If any rows remain, the first
        /// one is selected. When the deleted row was the selected one, the whole palette is shown
        /// again first.
        /// </summary>
        void OnDeleteRandomChip(int index, EChipType type)
        { 
            RandomChipParameter t_p = parmeters[index];
            if (t_p == _currentParmeter)
            {
                foreach (var t_cur in chips.Keys)
                {
                    chips[t_cur].SetActive(true);
                }
            }

            parmeters.Remove(t_p);
            toggles.Remove(toggles[index]);

            DestroyImmediate(t_p.gameObject);

            for (int i = 0; i < parmeters.Count; i++)
            {
                parmeters[i].SetIndx(i);
            }


            if (toggles != null && toggles.Count > 0)
            {
                toggles[0].isOn = true;
                OnToggleClick(toggles[0], true);
            }
        }

        /// <summary>
        /// The palette icon is hidden, and the chip is added to _currentParmeter, the row last
        /// selected.
        /// </summary>
        void AddChip(int index, uint chip_id)
        {
            chips[chip_id].SetActive(false);
            if (_currentParmeter != null)
                _currentParmeter.SetChip(chip_id);
        }

        /// <summary>
        /// Only shows the palette icon again. The row removes its own icon in its own OnRemoveChip
        /// handler.
        /// </summary>
        void RemoveChip(int index, uint chip_id)
        {
            if (chips.ContainsKey(chip_id))
            {
                chips[chip_id].SetActive(true);
            }
        }
        /// <summary>
        /// Polls each frame until the manager's m_selectgroup exists, then builds a row for each
        /// stored pattern as a loaded pattern, not a new one.
        /// </summary>
        IEnumerator ReflectionDate()
        {
            while (EditorRandomChipManager.GetInstance().m_selectgroup == null)
                yield return 0;
            for (int i = 0; i < EditorRandomChipManager.GetInstance().m_selectgroup.Count; i++)
            {
                OnCreatRandomChip(EditorRandomChipManager.GetInstance().m_selectgroup[i], false);
            }
            yield return 0;
        }

        void OnDestroy()
        {
            EditorRandomChipManager.GetInstance().OnCreatRandomChip -= OnCreatRandomChip;
            EditorRandomChipManager.GetInstance().OnDeleteRandomChip -= OnDeleteRandomChip;
            EditorRandomChipManager.GetInstance().OnSelectChanege -= OnSelectChanege;
            EditorRandomChipManager.GetInstance().OnAddChip -= AddChip;
            EditorRandomChipManager.GetInstance().OnRemoveChip -= RemoveChip;
        }
    }

    

}
