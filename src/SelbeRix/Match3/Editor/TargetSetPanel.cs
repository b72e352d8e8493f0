/*
 * Shows a level's collection targets as icon buttons cloned from add_btn, up to three of them. The
 * buttons stay in sync with LevelTargetDataManager through five events, subscribed in Start and
 * removed in OnDestroy. ReflectChipMenu rebuilds every button from a list, while the add, remove,
 * change and number events each update a single button keyed by chip id. Clicking a target selects
 * its collection and opens CollectionSettingPanel. add_btn opens that panel as well and is hidden
 * once three targets exist.
 */
namespace SelbeRix.Match3.Editor
{
    using SelbeRix.Config;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TargetSetPanel : UIBase
    {
        private Button add_btn;
        private Transform target_root;
        /// <summary>
        /// Maps each chip id to its target button. Add throws if a chip id is already present, so
        /// there is one button per chip.
        /// </summary>
        private Dictionary<uint, Button> _target_btn = new Dictionary<uint, Button>();

        // Use this for initialization
        void Start()
        {
            this._target_btn.Clear();
            this.add_btn = base.transform.Find("Scroll_View/Viewport/root/add_btn").GetComponent<Button>();
            this.add_btn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnAddTarge));
            this.target_root = base.transform.Find("Scroll_View/Viewport/root").transform;

            LevelTargetDataManager.GetInstance().OnCollectionADD += new LevelTargetDataManager.OnCollectionAddDelegate(this.OnCollectionAdd);
            LevelTargetDataManager.GetInstance().OnCollectionRemove += new LevelTargetDataManager.OnCollectionRemoveDelegate(this.OnCollectionRemove);
            LevelTargetDataManager.GetInstance().OnCollectionChnged += new LevelTargetDataManager.OnCollectionChangedDelegate(this.OnCollectionChnge);
            LevelTargetDataManager.GetInstance().OnCollectReflection += new LevelTargetDataManager.OnCollectionReflect(this.ReflectChipMenu);
            LevelTargetDataManager.GetInstance().OnCollectNmChange += new LevelTargetDataManager.ChangeCollectNumber(this.ReflectChipNumber);
        }

        private void OnDestroy()
        {
            LevelTargetDataManager.GetInstance().OnCollectionADD -= new LevelTargetDataManager.OnCollectionAddDelegate(this.OnCollectionAdd);
            LevelTargetDataManager.GetInstance().OnCollectionRemove -= new LevelTargetDataManager.OnCollectionRemoveDelegate(this.OnCollectionRemove);
            LevelTargetDataManager.GetInstance().OnCollectionChnged -= new LevelTargetDataManager.OnCollectionChangedDelegate(this.OnCollectionChnge);
            LevelTargetDataManager.GetInstance().OnCollectNmChange -= new LevelTargetDataManager.ChangeCollectNumber(this.ReflectChipNumber);
            LevelTargetDataManager.GetInstance().OnCollectReflection -= new LevelTargetDataManager.OnCollectionReflect(this.ReflectChipMenu);
        }

        private void OnAddTarge()
        {
            // A level has at most three targets. The limit matches the checks that hide add_btn.
            if (this._target_btn.Count >= 3)
            {
                return;
            }
            this.ShowTargetSetting();
        }

        private void ReflectChipMenu(List<PBCollection> collections)
        {
            if (collections == null)
            {
                return;
            }
            List<Button> list = new List<Button>();
            if ((this._target_btn.Count > 0) && (this._target_btn != null))
            {
                foreach (KeyValuePair<uint, Button> pair in this._target_btn)
                {
                    list.Add(pair.Value);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null)
                    {
                        // DestroyImmediate removes the old buttons at once, so the sibling indices
                        // set below count only the new clones.
                        UnityEngine.Object.DestroyImmediate(list[i].gameObject);
                    }
                }
            }
            this._target_btn.Clear();

            int iBtn = 0;
            // add_btn stays visible only while fewer than three targets exist.
            if (collections.Count < 3)
            {
                this.add_btn.gameObject.SetActive(true);
            }
            else
            {
                this.add_btn.gameObject.SetActive(false);
            }
            foreach (PBCollection pc in collections)
            {
                // Each target is a clone of add_btn placed under target_root, so it has the same
                // "number" child and layout.
                Button button = UnityEngine.Object.Instantiate<Button>(this.add_btn, this.target_root);
                button.gameObject.SetActive(true);
                iBtn++;
                this.add_btn.name = iBtn.ToString();

                Image image = button.GetComponent<Image>();
                image.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(pc.chip_id);
                // The lambda captures this iteration's pc, so each button selects its own
                // collection.
                button.onClick.AddListener( () => { this.OnChipMenuClick(pc); });

                Text text = button.transform.Find("number").GetComponent<Text>();
                text.gameObject.SetActive(true);
                text.text = pc.number.ToString();

                this._target_btn.Add(pc.chip_id, button);
                // Puts the clone just before add_btn. If add_btn is root's only child, the first
                // clone goes to index 0 and pushes add_btn to 1, and the second goes to 1 and
                // pushes add_btn to 2. The targets end up in list order with add_btn last.
                button.transform.SetSiblingIndex(this._target_btn.Count - 1);
            }
        }

        private void ReflectChipNumber(PBCollection chip)
        {
            
            // Updates only the count text on the matching button and returns after the first
            // match. An unknown chip id changes nothing.
            foreach (uint key in this._target_btn.Keys)
            {
                if (chip.chip_id == key)
                {
                    Button button = this._target_btn[key];
                    if (button != null)
                    {
                        Text text = button.transform.Find("number").GetComponent<Text>();
                        text.text = chip.number.ToString();
                        return;
                    }
                }
            }
        }

        private void OnCollectionAdd(PBCollection collection)
        {
            if (collection == null)
            {
                return;
            }
            // add_btn is activated before cloning, so the clone starts active. It is hidden again
            // below if this addition reaches three targets.
            this.add_btn.gameObject.SetActive(true);
            Button button = UnityEngine.Object.Instantiate<Button>(this.add_btn, this.target_root);
            Image image = button.GetComponent<Image>();
            image.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(collection.chip_id);
            button.onClick.AddListener(() => {  this.OnChipMenuClick(collection); });
            button.name = image.sprite.name + "111111111111111111111";
            Text text = button.transform.Find("number").GetComponent<Text>();
            text.gameObject.SetActive(true);
            text.text = collection.number.ToString();

            this._target_btn.Add(collection.chip_id, button);
            button.transform.SetSiblingIndex(this._target_btn.Count - 1);
            if (this._target_btn.Count >= 3)
            {
                this.add_btn.gameObject.SetActive(false);
            }
        }

        private void OnCollectionRemove(PBCollection collection)
        {
            Button item = null;
            foreach (uint key in this._target_btn.Keys)
            {
                if (key == collection.chip_id)
                {
                    item = this._target_btn[key];
                }
            }
            // If no button exists for the chip, only the add_btn visibility check runs.
            if (item != null)
            {
                UnityEngine.Object.DestroyImmediate(item.gameObject);
                this._target_btn.Remove(collection.chip_id);
            }
            if (this._target_btn.Count < 3)
            {
                this.add_btn.gameObject.SetActive(true);
            }
        }

        void OnChipMenuClick(PBCollection collection)
        {
            // The settings panel opens only when the manager accepts the selection.
            if (LevelTargetDataManager.GetInstance().SelectCollection(collection))
            {
                this.ShowTargetSetting();
            }
        }

        /// <summary>
        /// Moves the existing button from the old chip id to the new one, keeping its position
        /// among its siblings and updating its icon and number. Nothing happens if the old chip has
        /// no button.
        /// </summary>
        void OnCollectionChnge(PBCollection old, PBCollection collection)
        {
            Button item = null;
            foreach (uint key in this._target_btn.Keys)
            {
                if (old.chip_id == key)
                {
                    item = this._target_btn[key];
                }
            }
            if (item != null)
            {
                this._target_btn.Remove(old.chip_id);
                item.image.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon(collection.chip_id);
                Text text = item.transform.Find("number").GetComponent<Text>();
                text.text = collection.number.ToString();
                this._target_btn.Add(collection.chip_id, item);
            }
        }

        void ShowTargetSetting()
        {
            EditorUIMgr.GetInstance().ShowUI("CollectionSettingPanel");
        }
    }
}
