/*
 * Lets the user pick a level to open in the editor from a column of folder toggles, a grid of
 * level buttons and a search field. OnEnable rebuilds the folders from
 * DataManager.rootList.sub_lists, while OnFirstTimeLoad builds them from Folders and lists the
 * files found on disk. In both, turning a folder on returns the current level items to
 * _levelFilePool and lists that folder's levels. Clicking a level calls SelectLevel, which records
 * the folder, hides the panel and loads the XML file through EditorLevelDataMgr. After the folders
 * are built, SelectLastEditFolder turns on the stored folder, which lists its levels right away.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using SelbeRix.Common;
using SelbeRix.Common.Match3;
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// 加载关卡界面
    /// </summary>
    public class EditorUILoadLevel : UIBase
    {
        public VerticalLayoutGroup FoldersLayoutGroup;
        public GridLayoutGroup LevelFilesLayoutGroup;
        public RectTransform FoldersRectTransform;
        public RectTransform FilesRectTransform;
        public InputField InputField;
        private EditorGameObjectPool _pool;
        private EditorGameObjectPool _levelFilePool;
        private ToggleGroup _toggleGroup;
        private Toggle _activeToggle;
        /// <summary>
        /// Label text of the folder toggle that fired last; SelectLevel saves it as the last edited
        /// folder.
        /// </summary>
        private string m_curFolder;
        /// <summary>
        /// Level items of the current folder as filled by OnEnable's folder listener;
        /// OnSearchTextChange filters these.
        /// </summary>
        private List<GameObject> _files;

        private void Awake()
        {
            InputField.onValueChanged.AddListener(OnSearchTextChange);
            _files = new List<GameObject>();
        }
        /// <summary>
        /// Case-insensitive substring match on the item label: with labels "Forest_3" and "Cave_4",
        /// typing "fo" hides only the second, and an empty search shows every item.
        /// </summary>
        void OnSearchTextChange(string str)
        {
            for (int i = 0; i < _files.Count; i++)
            {
                var t_txt = _files[i].transform.Find("Text").GetComponent<Text>();
                var t_name = t_txt.text.ToLower();
                _files[i].SetActive(t_name.Contains(str.ToLower()));

            }
        }
        private void Start()
        {
            if(!is_first)
            {
                is_first = true;
            }
        }

        private bool is_first = false;

        private void OnEnable()
        {

            _toggleGroup = FoldersRectTransform.GetComponent<ToggleGroup>();
            // Old folders are hidden at once because Destroy only takes effect at the end of the
            // frame; DetachChildren then empties the container, so SelectLastEditFolder sees only
            // the new toggles.
            foreach (Transform oldChild in FoldersRectTransform)
            {
                oldChild.gameObject.SetActive(false);
                Destroy(oldChild.gameObject);
            }
            FoldersRectTransform.DetachChildren();
            // New pools are made from the Resources prefabs on every enable.
            var toggleT = Resources.Load("Extension/LevelFolderToggle") as GameObject;
            _pool = new EditorGameObjectPool(toggleT);

            var itemT = Resources.Load("Extension/LevelFileItem") as GameObject;
            _levelFilePool = new EditorGameObjectPool(itemT);
            if (_pool != null)
            {
                foreach(var subList in DataManager.rootList.sub_lists)
                {
                    GameObject go = _pool.Pop();
                    go.transform.SetParent(FoldersRectTransform);
                    go.transform.localScale = Vector3.one;
                    var toggle = go.GetComponent<Toggle>();
                    toggle.group = _toggleGroup;
                    var text = go.transform.Find("Label").GetComponent<Text>();
                    text.text = subList.alias_name;
                    // Clearing earlier listeners keeps one handler per toggle when a pooled object
                    // is reused.
                    toggle.onValueChanged.RemoveAllListeners();
                    toggle.onValueChanged.AddListener((bool selected) =>
                    {
                        var t_label = toggle.transform.Find("Label").GetComponent<Text>();
                        // m_curFolder is also set on off events, so it ends as the label of
                        // whichever toggle fired last.
                        m_curFolder = t_label.text;
                        if (selected)
                        {
                            _activeToggle = toggle;
                            FilesRectTransform.ForeachChild(child =>
                            {
                                _levelFilePool.Push(child.gameObject);
                            });
                            FilesRectTransform.DetachChildren();

                            // Path has the form LevelDataPath/rootAlias/folder/, and each level
                            // button's handler captures it together with its level.
                            string folderPath = string.Format("{0}/{1}/{2}/", EditorLevelManager.GetInstance().LevelDataPath, DataManager.rootList.alias_name,
                                m_curFolder);

                            _files.Clear();
                            foreach (var level in subList.levels)
                            {
                                GameObject item = _levelFilePool.Pop();
                                item.transform.SetParent(FilesRectTransform);
                                item.transform.localScale = Vector3.one;
                                Button btn = item.GetComponent<Button>();
                                Text btnText = item.transform.Find("Text").GetComponent<Text>();
                                // The label joins alias_name and level_id with an underscore, and
                                // SelectLevel gets the same text as the file name; alias "Cave"
                                // with id 4 gives "Cave_4".
                                btnText.text = string.Format("{0}_{1}", level.alias_name, level.level_id);
                                btn.onClick.RemoveAllListeners();
                                btn.onClick.AddListener(() =>
                                {
                                    SelectLevel(folderPath, level.alias_name+"_"+level.level_id);
                                });

                                item.SetActive(true);
                                _files.Add(item);
                            }

                        }
                    });
                    go.SetActive(true);
                }
            }
            // All folders start off; SelectLastEditFolder may then turn one on, which fires its
            // listener and lists its levels.
            _toggleGroup.SetAllTogglesOff();
            _activeToggle = null;

            SelectLastEditFolder();

        }
        /// <summary>
        /// 目录
        /// </summary>
        public void OnFirstTimeLoad()
        {
            _toggleGroup = FoldersRectTransform.GetComponent<ToggleGroup>();
            var toggleT = Resources.Load("Extension/LevelFolderToggle") as GameObject;
            _pool = new EditorGameObjectPool(toggleT);

            var itemT = Resources.Load("Extension/LevelFileItem") as GameObject;
            _levelFilePool = new EditorGameObjectPool(itemT);
            if (_pool != null)
            {
                foreach (var folder in Folders)
                {
                    GameObject go = _pool.Pop();
                    go.transform.SetParent(FoldersRectTransform);
                    go.transform.localScale = Vector3.one;
                    var toggle = go.GetComponent<Toggle>();
                    toggle.group = _toggleGroup;
                    var text = go.transform.Find("Label").GetComponent<Text>();
                    text.text = folder;
                    toggle.onValueChanged.RemoveAllListeners();
                    toggle.onValueChanged.AddListener((bool selected) =>
                    {
                        var t_label = toggle.transform.Find("Label").GetComponent<Text>();
                        m_curFolder = t_label.text;
                        if (selected)
                        {
                            _activeToggle = toggle;
                            FilesRectTransform.ForeachChild(child =>
                            {
                                _levelFilePool.Push(child.gameObject);
                            });
                            FilesRectTransform.DetachChildren();

                            string folderPath = string.Format("{0}/{1}/{2}/", EditorLevelManager.GetInstance().LevelDataPath, DataManager.rootList.alias_name,
                                m_curFolder);

                            // A missing directory leaves the level grid empty; otherwise each
                            // file's name without its extension becomes the button label and the
                            // name passed to SelectLevel.
                            if (Directory.Exists(folderPath))
                            {
                                var files = Directory.GetFiles(folderPath);
                                for (int i = 0; i < files.Length; i++)
                                {
                                    string filePath = files[i];
                                    string fileName = Path.GetFileNameWithoutExtension(filePath);
                                    GameObject item = _levelFilePool.Pop();
                                    item.transform.SetParent(FilesRectTransform);
                                    item.transform.localScale = Vector3.one;
                                    Button btn = item.GetComponent<Button>();
                                    Text btnText = item.transform.Find("Text").GetComponent<Text>();
                                    btnText.text = fileName;
                                    btn.onClick.RemoveAllListeners();
                                    btn.onClick.AddListener(() =>
                                    {
                                        SelectLevel(folderPath, btnText.text);
                                    });

                                    item.SetActive(true);
                                }
                            }
                        }
                    });
                    go.SetActive(true);
                }
            }
            _toggleGroup.SetAllTogglesOff();
            _activeToggle = null;

            SelectLastEditFolder();

        }
        /// <summary>
        /// Compares the stored name with each folder's Label text, which is what SelectLevel
        /// stored, and turns on the first match. Children without a Toggle or a Label are skipped,
        /// and an empty stored name selects nothing.
        /// </summary>
        void SelectLastEditFolder()
        {
            string t_lastFolded = EditorLevelManager.GetInstance().LastEditFolder;
            if (!string.IsNullOrEmpty(t_lastFolded))
            {
                foreach (Transform t in FoldersRectTransform)
                {
                    Toggle toggle = t.GetComponent<Toggle>();
                    if (toggle != null)
                    {
                        Transform tf = t.Find("Label");
                        if (tf != null)
                        {
                            Text text = tf.GetComponent<Text>();
                            if (text != null && text.text.Equals(t_lastFolded))
                            {
                                _activeToggle = toggle;
                                toggle.isOn = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 重新显示，需要控制切换的toggle隐藏再显示
        /// </summary>
        public void OnShow()
        {
            // Does nothing when no folder is selected; OnEnable and OnFirstTimeLoad clear
            // _activeToggle before SelectLastEditFolder may set it again.
            if (_activeToggle != null)
            {
                _activeToggle.isOn = false;
                _activeToggle.isOn = true;
            }
        }

        public void OnClickClose()
        {
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UILoadLevel", false, false);
        }

        /// <summary>
        /// dir already ends with a slash, so the path is dir plus the name plus ".xml". The folder
        /// is recorded before loading so that SelectLastEditFolder returns to it the next time the
        /// panel is built.
        /// </summary>
        private void SelectLevel(string dir, string levelFileName)
        {
            EditorLevelManager.GetInstance().SetLastEditFolder(m_curFolder);
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UILoadLevel", false, false);
            string filePath = string.Format("{0}{1}.xml", dir, levelFileName);
            EditorLevelDataMgr.GetInstance().LoadFileFromLocal(filePath);
        }
    }
}
