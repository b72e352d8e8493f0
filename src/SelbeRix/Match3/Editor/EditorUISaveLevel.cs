/*
 * Save dialog for the level being edited. OnEnable builds one folder toggle per sub-list of the
 * root level list, remembers each folder's directory, fills the name and id fields from the
 * current level, and reselects the folder last used. OK checks that the name, id and folder are
 * filled in, records the folder, hides the dialog and starts a coroutine. The coroutine asks
 * before overwriting an existing file and then saves through EditorLevelDataMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using SelbeRix.Common.Match3;

namespace SelbeRix.Match3.Editor
{
    public class EditorUISaveLevel : UIBase
    {
        public RectTransform FoldersRectTransform;
        public InputField InputField_Name;
        public InputField InputField_Id;
        public Text ErrorMessage;

        EditorGameObjectPool _pool;

        /// <summary>
        /// Maps a folder label to its directory path. OnClickOk uses it to turn the selected
        /// toggle's label into a directory.
        /// </summary>
        Dictionary<string, string> _nameToPath;

        void Awake()
        {
            _nameToPath = new Dictionary<string, string>();
        }

        private ToggleGroup _toggleGroup;

        private bool is_first = false;

        // Use this for initialization
        void Start()
        {
            if (!is_first)
            {
                is_first = true;
            }
        }

        void OnEnable()
        {
            _toggleGroup = FoldersRectTransform.GetComponent<ToggleGroup>();

            // A new pool is created on every enable, and new toggles are popped from it into the
            // folder list.
            var obj = Resources.Load("Extension/LevelFolderToggle") as GameObject;
            _pool = new EditorGameObjectPool(obj);

            PBLevelListDetail root_list = SelbeRix.Common.Match3.DataManager.rootList;

            if (_pool != null)
            {
                _nameToPath.Clear();
                foreach (PBLevelListDetail sub_list in root_list.sub_lists)
                {
                    GameObject toggle = _pool.Pop();
                    toggle.transform.SetParent(FoldersRectTransform);
                    toggle.transform.localScale = Vector3.one;
                    Toggle tg = toggle.GetComponent<Toggle>();
                    tg.group = _toggleGroup;
                    // let label name for folder path
                    Text label = toggle.transform.Find("Label").GetComponent<Text>();
                    label.text = sub_list.alias_name;
                    // Path example: LevelDataPath "Levels", root alias "main" and sub-list "easy"
                    // give "Levels/main/easy/". Sub-lists with the same alias share one entry, and
                    // the later one wins.
                    _nameToPath[sub_list.alias_name] = EditorLevelManager.GetInstance().LevelDataPath + "/" + root_list.alias_name + "/" + sub_list.alias_name + "/";

                    toggle.SetActive(true);
                }
            }

            // Switching every toggle off leaves no folder chosen. The user then has to pick one,
            // unless SelectLastEditFolder restores the last one.
            _toggleGroup.allowSwitchOff = false;
            _toggleGroup.SetAllTogglesOff();

            InputField_Name.onValueChanged.AddListener(delegate (string str) { });

            // Prefills the fields from the open level, so saving again keeps its name and id
            // unless they are edited.
            LevelData current = EditorLevelDataMgr.GetInstance().CurrentLevel;
            if (current != null)
            {
                InputField_Name.text = current.level_name;
                InputField_Id.text = current.LevelId;
            }

            SelectLastEditFolder();
        }

        public void OnFirstTimeLoad()
        {
            _toggleGroup = FoldersRectTransform.GetComponent<ToggleGroup>();

            var obj = Resources.Load("Extension/LevelFolderToggle") as GameObject;
            _pool = new EditorGameObjectPool(obj);

            if (_pool != null)
            {
                for (int i = 0; i < Folders.Length; ++i)
                {
                    GameObject toggle = _pool.Pop();
                    toggle.transform.SetParent(FoldersRectTransform);
                    toggle.transform.localScale = Vector3.one;
                    Toggle tg = toggle.GetComponent<Toggle>();
                    tg.group = _toggleGroup;
                    // let label name for folder path
                    Text label = toggle.transform.Find("Label").GetComponent<Text>();
                    label.text = Folders[i];

                    toggle.SetActive(true);
                }
            }

            _toggleGroup.allowSwitchOff = false;
            _toggleGroup.SetAllTogglesOff();

            InputField_Name.onValueChanged.AddListener(delegate (string str) { });

            SelectLastEditFolder();
        }

        /// <summary>
        /// Finds the toggle whose label text exactly equals the last edited folder and turns it on.
        /// The loop stops at the first match. Nothing happens if no folder was recorded or no label
        /// matches.
        /// </summary>
        void SelectLastEditFolder()
        {
            string folder = EditorLevelManager.GetInstance().LastEditFolder;
            if (!string.IsNullOrEmpty(folder))
            {
                foreach (Transform item in FoldersRectTransform)
                {
                    if (item != null)
                    {
                        var toggle = item.GetComponent<Toggle>();
                        if (toggle != null)
                        {
                            Transform child = item.Find("Label");
                            if (child != null)
                            {
                                Text label = child.GetComponent<Text>();
                                if (label != null
                                 && label.text.Equals(folder))
                                {
                                    toggle.isOn = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void OnClickOk()
        {
            string name = InputField_Name.text.Trim();
            string id = InputField_Id.text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                ErrorMessage.text = "The Name should not be empty!";
                return;
            }
            if (string.IsNullOrEmpty(id))
            {
                ErrorMessage.text = "The Id should not be empty!";
                return;
            }

            string parentFolder = string.Empty;
            // Only the first active toggle is read. The group normally allows at most one.
            IEnumerable<Toggle> toggles = _toggleGroup.ActiveToggles();
            foreach (Toggle t in toggles)
            {
                Text label = t.transform.Find("Label").GetComponent<Text>();
                parentFolder = label.text;
                break;
            }
            if (string.IsNullOrEmpty(parentFolder))
            {
                ErrorMessage.text = "Please select a parent path";
                return;
            }

            // Recorded before saving, so the next time the dialog opens it reselects this folder.
            EditorLevelManager.GetInstance().SetLastEditFolder(parentFolder);

            ErrorMessage.text = string.Empty;

            EditorUIMgr.GetInstance().HideUI("UISaveLevel", false, false);

            string dir = _nameToPath[parentFolder];

            // The coroutine runs on EditorUIMgr rather than on this panel, which has just been
            // hidden.
            EditorUIMgr.GetInstance().StartCoroutine(SaveLevelAsync(dir, name, id));

        }

        IEnumerator SaveLevelAsync(string dir, string levelName, string levelId)
        {
            // Example: dir "Levels/main/easy/", name "Boss" and id "12" give
            // "Levels/main/easy/Boss_12.xml".
            string savePath = string.Format("{0}{1}_{2}.xml", dir, levelName, levelId);
            if (File.Exists(savePath))
            {
                // Waits for the message box, then reads the choice from the static
                // EditorMsgPanel.LastChoiceIsOk. A refusal ends the coroutine without saving.
                yield return EditorUIMgr.GetInstance().ShowMsg("File with same name already existed, want to replace it?");

                if (!EditorMsgPanel.LastChoiceIsOk)
                {
                    yield break;
                }
            }

            EditorLevelDataMgr.GetInstance().SaveFileToLocal(dir, levelName, levelId);
        }

        public void OnClickCancel()
        {
            EditorUIMgr.GetInstance().HideUI("UISaveLevel", false, false);
        }

        public void OnClickClose()
        {
            EditorUIMgr.GetInstance().HideUI("UISaveLevel", false, false);
        }

        /// <summary>
        /// Gives the name field as the control to focus first when the dialog opens.
        /// </summary>
        public GameObject FirstSelectedGameObject()
        {
            return InputField_Name.gameObject;
        }

    }
}
