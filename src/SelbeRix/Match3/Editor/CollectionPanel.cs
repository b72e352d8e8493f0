/*
 * Panel for editing one collection target of a level: a chip, a required number and a weight.
 * Start builds one toggle per targetable chip, then preselects the toggle for
 * LevelTargetDataManager's current collection, if there is one. Turning a toggle on loads that
 * chip's saved values, or the defaults 0 and 100. OK either modifies the current collection or
 * adds a new one. Delete removes the current collection. Closing hides the panel and clears the
 * manager's selection.
 */
namespace SelbeRix.Match3.Editor
{
    using SelbeRix.Config;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CollectionPanel : UIBase
    {
        private Transform menu_toot;
        private GameObject toggle_template;
        private Button close_btn;
        private Button enter_btn;
        private Button add_btn;
        private Button minus_btn;
        private Button delete_btn;
        private Button weightEnterBtn;
        private InputField text_input;
        private InputField weight_input;
        private uint _current_SelectChipID;
        private Toggle _currentActiveToggle;
        /// <summary>
        /// Maps each chip id to its menu toggle. Add throws if the same chip id appears twice.
        /// </summary>
        private Dictionary<uint, Toggle> _chip_menus = new Dictionary<uint, Toggle>();

        // Use this for initialization
        void Start()
        {
			this.menu_toot = base.transform.Find("bg/chips_menu/Viewport/Content");
			this.toggle_template = base.transform.Find("bg/chips_menu/Viewport/Content/chip_template").gameObject;

            this.text_input = transform.Find("bg/InputField").GetComponent<InputField>();
			this.weight_input = transform.Find("bg/weightinput").GetComponent<InputField>();
			this.close_btn = transform.Find("bg/cancel_btn").GetComponent<Button>();
			this.enter_btn = transform.Find("bg/enter_btn").GetComponent<Button>();
			this.delete_btn = transform.Find("bg/delete_btn").GetComponent<Button>();

			this.close_btn.onClick.AddListener(this.OnClosePanel);
			this.enter_btn.onClick.AddListener(this.OnSure);
			this.delete_btn.onClick.AddListener(this.RemoveCollection);

			// InitData must run after InitChipMenu because it looks up toggles in _chip_menus.
			this.InitChipMenu();
			this.InitData();
        }

        private void InitChipMenu()
        {
            foreach (PBChip chip in EditorChipResourceMgr.GetInstance().chip_data_Editor.Keys)
            {
				if (EditorChipResourceMgr.GetInstance().IsTargetable(chip.chip_id))
				{
					Toggle toggle = UnityEngine.Object.Instantiate<GameObject>(this.toggle_template).GetComponent<Toggle>();
					toggle.isOn = false;
					toggle.transform.SetParent(this.menu_toot);
					toggle.transform.localScale = Vector3.one;
					toggle.gameObject.SetActive(true);
					toggle.name = chip.chip_id.ToString();
					// The closure captures this iteration's toggle and chip, so each toggle
					// reports its own chip id.
					toggle.onValueChanged.AddListener(delegate (bool value)
					{
						this.OnToggleValueChange(value, toggle, chip.chip_id);
					});
					Image image2 = toggle.transform.Find("Background").GetComponent<Image>();
					image2.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(chip.chip_id);
					this._chip_menus.Add(chip.chip_id, toggle);
				}
            }
        }

        private void OnToggleValueChange(bool value, Toggle toggle, uint chip_id)
        {
            // Only switching a toggle on changes the selection. Switching one off leaves the last
            // chip and toggle selected.
            if (value)
            {
                PBCollection collection = LevelTargetDataManager.GetInstance().SelectCollection(chip_id);
                if (collection == null)
                {
                    // Defaults for a chip that has no collection yet: number 0, weight 100.
                    this.text_input.text = 0.ToString();
                    this.weight_input.text = "100";
                }
                else
                {
                    this.text_input.text = collection.number.ToString();
                    this.weight_input.text = collection.weight.ToString();
                }
                this._current_SelectChipID = chip_id;
                this._currentActiveToggle = toggle;
            }
        }

		void OnSure()
		{
			if (this._currentActiveToggle == null)
			{
				DebugWrapper.GetInstance().LogError("current select is null", null);
				return;
			}

			// Convert.ToUInt32 throws FormatException on empty or non-numeric text, and
			// OverflowException on negative or too-large values. Either exception stops the save.
			var text = Convert.ToUInt32(this.text_input.text);
			var text_weight = Convert.ToUInt32(this.weight_input.text);
			// Whether to modify or add depends only on whether the manager has a current
			// collection, not on which chip is toggled.
			if (LevelTargetDataManager.GetInstance()._current_collection != null)
			{
				DebugWrapper.GetInstance().Log("num:" + text);
				DebugWrapper.GetInstance().Log("weight:" + text_weight);
				LevelTargetDataManager.GetInstance().ModifCollection(this._current_SelectChipID, text, text_weight);
			}
			else
			{
				PBCollection collection = new PBCollection();
				collection.chip_id = this._current_SelectChipID;
				collection.number = text;
				collection.weight = text_weight;
				LevelTargetDataManager.GetInstance().AddCollection(collection);
			}
		}

        private void RemoveCollection()
        {
            LevelTargetDataManager.GetInstance().RemoveCollection();
            this.Close();
        }

        private void OnClosePanel()
        {
            this.Close();
        }

        /// <summary>
        /// Clears the manager's selection after hiding, so the next time the panel opens InitData
        /// finds no current collection and starts blank.
        /// </summary>
        private void Close()
        {
            EditorUIMgr.GetInstance().HideUI("CollectionSettingPanel", false, false);
            LevelTargetDataManager.GetInstance().ClearCurrentSelectCollection();
        }

        private void InitData()
        {
			var current_collection = LevelTargetDataManager.GetInstance()._current_collection;
			// Setting isOn below fires OnToggleValueChange. That handler also records the selected
			// chip and toggle, which OK needs.
			if (current_collection != null)
			{
				foreach (uint chip_id in this._chip_menus.Keys)
				{
					if (chip_id == current_collection.chip_id)
					{
						this._chip_menus[chip_id].isOn = true;
						this.text_input.text = current_collection.number.ToString();
						this.weight_input.text = current_collection.weight.ToString();
					}
				}
			}
        }

    }
}
