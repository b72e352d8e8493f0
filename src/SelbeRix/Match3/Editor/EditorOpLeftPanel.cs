/*
 * Handles the level editor's file and run operations: creating, saving, opening, stepping between,
 * downloading, uploading and test-running levels, all acting on the current level held by
 * EditorLevelDataMgr. Saving and running first pass PassCheckForSaveLevel. They then go through
 * coroutines that write birth points, capture a cropped screenshot as a JPG thumbnail, and either
 * save locally or open the save dialog over a folder tree built by LoadLevelFileList into
 * DataManager.rootList. Loading is event driven: a loaded board starts one DrawLayer coroutine per
 * cell, and m_drawlayerorder counts finished cells so Update can rebuild belt and gnome data once
 * all are drawn. Run requests share the m_RunGame flag, which is set before a run starts and
 * cleared in RunLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Common.Match3;
using IxneLix.Login;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using ProtoBuf;

namespace SelbeRix.Match3.Editor
{
    public class EditorOpLeftPanel : UIBase
    {
        /// <summary>
        /// Client event IDs handled by this panel. Start registers each one and OnDestroy
        /// unregisters it with the same handler, so the two lists must change together.
        /// </summary>
        private const int EventLevelLoaded = 1000;
        private const int EventRunLevel = 1005;
        private const int EventBackToLevelList = 1007;
        private const int EventTestRun = 1013;

        /// <summary>
        /// Bottom-left corner, in screen pixels, of the region cropped from the full screenshot for
        /// the thumbnail.
        /// </summary>
        [SerializeField]
        private Vector2Int m_CaptureOffset;
        /// <summary>
        /// Width and height of that crop; together with m_CaptureOffset it must lie inside the
        /// screen, or the whole screenshot is kept instead.
        /// </summary>
        [SerializeField]
        private Vector2Int m_CaptureSize;
        [SerializeField]
        private int m_QRCodeSize;
        /// <summary>
        /// Passed to EncodeToJPG in PrepareToSave; lower values trade image detail for a smaller
        /// thumbnail.
        /// </summary>
        [SerializeField]
        private int m_JpgEncodeQuality = 50;
        /// <summary>
        /// Object whose EditorGridPanel component is switched off while the screenshot is taken and
        /// switched back on right after.
        /// </summary>
        [SerializeField]
        private GameObject m_GridToDisable;
        /// <summary>
        /// Objects deactivated for the capture frame so they do not appear in the thumbnail, then
        /// reactivated.
        /// </summary>
        [SerializeField]
        private GameObject[] m_HideForCapture;

        private bool m_NeedRunGame;
        /// <summary>
        /// Texture from the latest CaptureLevelScreenshot, either the crop or the full screenshot;
        /// PrepareToSave encodes it.
        /// </summary>
        private Texture2D m_LevelScreenShot;
        /// <summary>
        /// Number of DrawLayer coroutines finished since the last reset; Update compares it with
        /// m_totleCellCount.
        /// </summary>
        private int m_drawlayerorder = 0;
        /// <summary>
        /// Cell count of the last loaded board; it stays zero until a board loads, which keeps
        /// Update idle.
        /// </summary>
        private int m_totleCellCount = 0;
        /// <summary>
        /// Set just before a run starts and cleared by RunLevel, so RunGame only acts on
        /// EventRunLevel while a run is pending.
        /// </summary>
        private bool m_RunGame = false;
        private byte[] m_LevelCapture;

        void Start()
        {
            ClientEventManager manager = MonoBehaviourSingleton<ClientEventManager>.instance;
            manager.RegisterEvent(EventLevelLoaded, OnLoadEnd);
            manager.RegisterEvent(EventRunLevel, RunGame);
            manager.RegisterEvent(EventBackToLevelList, ShowSaveUI);
            manager.RegisterEvent(EventTestRun, OnRunLevel);
        }

        /// <summary>
        /// Once every cell of the loaded board has been drawn, this rebuilds conveyor-belt and
        /// gnome data a final time and resets the counter, so it fires once per load. Example: with
        /// 40 cells, the 40th DrawLayer to finish makes the condition true.
        /// </summary>
        void Update()
        {
            if (m_totleCellCount > 0 && m_drawlayerorder >= m_totleCellCount)
            {
                EditorLevelDataMgr.GetInstance().ConveyorBeltData();
                EditorLevelDataMgr.GetInstance().GnomesData();
                m_drawlayerorder = 0;
            }
        }

        /// <summary>
        /// Unregisters the handlers added in Start and stops coroutines, so pending DrawLayer, save
        /// and capture coroutines do not resume on a destroyed panel.
        /// </summary>
        void OnDestroy()
        {
            ClientEventManager manager = MonoBehaviourSingleton<ClientEventManager>.instance;
            manager.UnRegisterEvent(EventLevelLoaded, OnLoadEnd);
            manager.UnRegisterEvent(EventRunLevel, RunGame);
            manager.UnRegisterEvent(EventBackToLevelList, ShowSaveUI);
            manager.UnRegisterEvent(EventTestRun, OnRunLevel);
            StopAllCoroutines();
        }

        #region Public API

        /// <summary>
        /// With cells on the board, this opens UINewLevelPanel instead of creating a level
        /// directly. An empty board is replaced at once and the brush selection is cleared.
        /// </summary>
        public void OnCreateNewLevel()
        {
            DebugWrapper.GetInstance().Log("OnCreateNewLevel");
            if (EditorLevelDataMgr.GetInstance().CellsCount > 0)
            {
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UINewLevelPanel");
            }
            else
            {
                EditorLevelDataMgr.GetInstance().CreatNewLevel();
                // clear selected batch
                MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_ClearBrush, true);
            }
        }

        /// <summary>
        /// Validates the board first. An unnamed level then goes through the save dialog and a
        /// named one is written locally, the same split ShowSaveUI makes after a warning tip.
        /// </summary>
        public void OnSaveCurrentLevel()
        {
            DebugWrapper.GetInstance().Log("OnSaveCurrentLevel");
            if (!PassCheckForSaveLevel(ESaveType.ESave_Save)) return;
            LevelData curLevel = EditorLevelDataMgr.GetInstance().CurrentLevel;
            if (string.IsNullOrEmpty(curLevel.level_name))
            {
                StartCoroutine(SaveCurrentToNewLevel());
            }
            else
            {
                StartCoroutine(SaveLevelLocal());
            }
        }

        /// <summary>
        /// Runs PrepareToSave to completion before SaveCurrentToLocal, so the thumbnail property
        /// already holds this capture when the save happens.
        /// </summary>
        IEnumerator SaveLevelLocal()
        {
            yield return PrepareToSave();
            EditorLevelDataMgr.GetInstance().SaveCurrentToLocal();
        }

        /// <summary>
        /// Checks with ESave_OtherSave, so a warning tip carries that type back to ShowSaveUI,
        /// which treats it as a copy.
        /// </summary>
        public void OnSaveCurrentLevelAsNewOne()
        {
            DebugWrapper.GetInstance().Log("OnSaveCurrentLevelAsNewOne");
            if (!PassCheckForSaveLevel(ESaveType.ESave_OtherSave)) return;
            StartCoroutine(SaveCurrentToNewLevel());
        }

        /// <summary>
        /// Sets m_NeedRunGame before SaveAndRun, which saves and then starts the level.
        /// </summary>
        public void OnExitEditor()
        {
            DebugWrapper.GetInstance().Log("On Exit and Run!");
            if (!PassCheckForSaveLevel(ESaveType.ESave_Run)) return;
            m_NeedRunGame = true;
            SaveAndRun();
        }

        /// <summary>
        /// Same capture step as a local save, followed by SyncCurrenLevel; OnPushLevelFile uses it
        /// for a level that already has an ID.
        /// </summary>
        IEnumerator SyncLevel()
        {
            yield return PrepareToSave();
            EditorLevelDataMgr.GetInstance().SyncCurrenLevel();
        }

        /// <summary>
        /// Builds the folder tree for the save dialog and yields until UISaveLevel is shown.
        /// Callers that yield on this coroutine, such as RunLevelWithSave, continue only after
        /// that.
        /// </summary>
        IEnumerator SaveCurrentToNewLevel()
        {
            // save screenshot
            yield return PrepareToSave();

            var levelListDetail = new PBLevelListDetail();
            levelListDetail.sub_lists = new List<PBLevelListDetail>();
            levelListDetail.levels = new List<PBLevelSummary>();
            var levelFileFolder = EditorLevelManager.GetInstance().LevelDataPath;
            // Only the first subfolder of LevelDataPath after sorting becomes the tree root, and
            // other top-level folders are left out. With no subfolders the root stays empty and
            // has no alias.
            if (Directory.Exists(levelFileFolder))
            {
                var folders = Directory.GetDirectories(levelFileFolder);
                // In name order (as NTFS lists them), so "M3 Level Lib" comes before "Tutorials".
                Array.Sort(folders, StringComparer.Ordinal);
                if (folders.Length > 0)
                {
                    // get level folder name
                    string startFolderName = folders[0].Replace("\\", "/");
                    // Example: "D:\Levels\Alpha" becomes "D:/Levels/Alpha", LastIndexOf gives 9,
                    // and the alias is "Alpha". With no slash the index is -1 and the whole string
                    // is kept.
                    var index = startFolderName.LastIndexOf('/');
                    string aliasName = startFolderName.Substring(index + 1, startFolderName.Length - index - 1);
                    levelListDetail.alias_name = aliasName;
                    string folderPath = levelFileFolder + "/" + aliasName;
                    LoadLevelFileList(levelListDetail, folderPath);
                }
            }
            // DataManager.rootList is replaced even when no folder was found, leaving an empty
            // root.
            DataManager.rootList = levelListDetail;
            yield return MonoBehaviourSingleton<EditorUIMgr>.GetInstance().CoroutineShowUI("UISaveLevel");
        }

        /// <summary>
        /// Order matters: the board needs at least one cell with the initial chip ID 0, and
        /// FillData computes range, camera data and birth points before CheckRunGame runs.
        /// </summary>
        public bool PassCheckForSaveLevel(ESaveType P_SaveType)
        {
            if (EventCount.GetInstance().GetCountByChipID(0u/*init cell chip_id*/) <= 0)//没有格子
            {
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowTip("Can't find Cell!!!");
                return false;
            }
            FillData();
            // check if can be run
            string errMessage;
            bool is_error;
            if (!CheckRunGame(out errMessage, out is_error))
            {
                // A blocking error shows a plain tip. A warning's tip also carries
                // EventBackToLevelList and the save type, the event ShowSaveUI handles with that
                // type as its first parameter. Either way this call returns false.
                if (is_error)
                {
                    MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowTip(errMessage);

                }
                else
                {
                    MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowTip(errMessage, EventBackToLevelList, P_SaveType);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests the complete level tree from the server. PullLevelFiles writes the response's
        /// list_tree as folders and XML files under LevelDataPath.
        /// </summary>
        public void OnPullLevelFiles()
        {
            PBM3LevelListRequest seriaMsg = new PBM3LevelListRequest();
            seriaMsg.isCompleted = true;
            HttpMessageClient httpMessageClient = MonoBehaviourSingleton<HttpMessageClient>.GetInstance();
            httpMessageClient.RequestForCalling<PBM3LevelListRequest, PBM3LevelListResponse>(EMessageId.MSG_M3LevelList_Request, seriaMsg,
                (PBHttpMessage header, PBM3LevelListResponse response) => {
                    var levelListDetail = response.list_tree;
                    var levelFileFolder = EditorLevelManager.GetInstance().LevelDataPath;
                    PullLevelFiles(levelListDetail, levelFileFolder);
                });
        }

        /// <summary>
        /// Recursive: each list becomes a folder named by alias_name under dirPath, with an empty
        /// list_id marker file, one XML per level, and then its sub-lists. A list alias that is not
        /// a single path segment skips that whole branch, and such a level name skips just that
        /// level, so writes stay under LevelDataPath.
        /// </summary>
        void PullLevelFiles(PBLevelListDetail levelList, string dirPath)
        {
            DebugWrapper.GetInstance().Log(Directory.GetCurrentDirectory());
            if (!IsSingleSegment(levelList.alias_name)) return;
            // path to parent level
            dirPath = string.Format("{0}/{1}", dirPath, levelList.alias_name);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            // The empty .id file records the list's server ID by its file name; OnPushLevelFile
            // reads it back from there.
            if (IsSingleSegment(levelList.list_id + ".id") && !File.Exists(dirPath + "/" + levelList.list_id + ".id"))
            {
                using (File.Create(dirPath + "/" + levelList.list_id + ".id")){

                }
            }
            for(int i = 0; i < levelList.levels.Count; i++)
            {
                try
                {
                    var level = levelList.levels[i];

                    if (!IsSingleSegment(string.Format("{0}_{1}.xml", level.alias_name, level.level_id))) continue;
                    // Level files are named alias_levelId, the same split that LoadLevelFileList
                    // reverses.
                    string newPath = string.Format("{0}/{1}_{2}", dirPath, level.alias_name, level.level_id);
                    byte[] checkSumBefore = null;

                    // If a local copy exists, its hash is taken and the download goes to a sibling
                    // with a trailing underscore. Example: with Forest_12.xml present, the new
                    // data is written to Forest_12_.xml and compared before either file is kept.
                    string oldFilePath = newPath;
                    if (File.Exists(newPath + ".xml"))
                    {
                        using (FileStream fileReader = new FileStream(newPath + ".xml", FileMode.Open, FileAccess.ReadWrite))
                        {
                            HashAlgorithm checkAlg = HashAlgorithm.Create();
                            checkSumBefore = checkAlg.ComputeHash(fileReader);
                        }
                        oldFilePath += "_";
                    }

                    if (level.levelSetting != null)
                    {
                        // levelSetting holds protobuf bytes, which are turned into PBLevelSetting
                        // and rewritten as UTF-8 XML. The empty namespace entry keeps the default
                        // xsi and xsd declarations off the root element.
                        MemoryStream ms = new MemoryStream(level.levelSetting);
                        var setting = Serializer.Deserialize<PBLevelSetting>(ms);
                        if (setting != null)
                        {
                            XmlSerializer ser2 = new XmlSerializer(setting.GetType());
                            using (FileStream stream2 = new FileStream(oldFilePath + ".xml", FileMode.Create))
                            {
                                using (var writer2 = new StreamWriter(stream2, System.Text.Encoding.UTF8))
                                {
                                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                                    ns.Add(string.Empty, string.Empty);
                                    ser2.Serialize(writer2, setting, ns);
                                }
                            }
                        }
                    }

                    // Runs only when a local file existed and the download was written. Equal
                    // hashes delete the downloaded copy; different hashes delete the local file
                    // and move the download into its place.
                    if (checkSumBefore != null && File.Exists(oldFilePath + ".xml"))
                    {
                        bool needNew = true;
                        // check if file is same
                        using (FileStream fileReader2 = new FileStream(oldFilePath + ".xml", FileMode.Open, FileAccess.ReadWrite))
                        {
                            HashAlgorithm checkAlg2 = HashAlgorithm.Create();
                            byte[] checksumAfter = checkAlg2.ComputeHash(fileReader2);
                            if (checksumAfter != null && !checkSumBefore.SequenceEqual(checksumAfter))
                            {
                                needNew = false;
                            }
                        }
                        if (needNew)
                        {
                            // keep the local file
                            File.Delete(oldFilePath + ".xml");
                        }
                        else
                        {
                            File.Delete(newPath + ".xml");
                            File.Move(oldFilePath + ".xml", newPath + ".xml");
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            // Sub-lists are pulled into the folder just created for this list.
            for (int i = 0; i < levelList.sub_lists.Count; i++)
            {
                var sub = levelList.sub_lists[i];
                PullLevelFiles(sub, dirPath);
            }
        }

        /// <summary>
        /// Empty or null names pass. "." and ".." fail, as does any name with a slash, a backslash
        /// or a character the platform forbids in file names. Example: "Lv_3.xml" passes and "../x"
        /// fails.
        /// </summary>
        private static bool IsSingleSegment(string name)
        {
            if (string.IsNullOrEmpty(name)) return true;
            if (name == "." || name == "..") return false;
            return name.IndexOf('/') < 0 && name.IndexOf('\\') < 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Needs a named level with a folder. Without a LevelId, the level is created remotely
        /// under the list ID read from the folder's .id file; with one, it is re-synced after a
        /// fresh thumbnail.
        /// </summary>
        public void OnPushLevelFile()
        {
            LevelData levelInfo = EditorLevelDataMgr.GetInstance().CurrentLevel;
            if (string.IsNullOrEmpty(levelInfo.level_name) || string.IsNullOrEmpty(levelInfo.Folder)) return;

            if (string.IsNullOrEmpty(levelInfo.LevelId))
            {
                // The first .id file in GetFiles order supplies the list ID; with none, an empty
                // string is passed on.
                string[] files = Directory.GetFiles(levelInfo.Folder);
                string id = string.Empty;
                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i].EndsWith(".id"))
                    {
                        id = Path.GetFileNameWithoutExtension(files[i]);
                        break;
                    }
                }
                EditorLevelDataMgr.GetInstance().CreateLevelRemote(id);
            }
            else
            {
                StartCoroutine(SyncLevel());
            }
        }

        /// <summary>
        /// Without a valid data folder, the settings panel opens instead. Otherwise the same
        /// first-folder tree as the save dialog is built, UILoadLevel is shown and the brush is
        /// cleared.
        /// </summary>
        public void OnOpenLevelFromList()
        {
            string folderPath = EditorLevelManager.GetInstance().LevelDataPath;
            if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
            {
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UISettingPanel");
                return;
            }
            // build all file tree
            DebugWrapper.GetInstance().Log("OnOpenLevelFromList");
            var levelListDetail = new PBLevelListDetail();
            levelListDetail.sub_lists = new List<PBLevelListDetail>();
            levelListDetail.levels = new List<PBLevelSummary>();
            // select folders
            var levelFileFolder = EditorLevelManager.GetInstance().LevelDataPath;
            if (Directory.Exists(levelFileFolder))
            {
                var folders = Directory.GetDirectories(levelFileFolder);
                // In name order (as NTFS lists them), so "M3 Level Lib" comes before "Tutorials".
                Array.Sort(folders, StringComparer.Ordinal);
                if (folders.Length > 0)
                {
                    // get level folder name
                    string startFolderName = folders[0].Replace("\\", "/");
                    var index = startFolderName.LastIndexOf('/');
                    string aliasName = startFolderName.Substring(index + 1, startFolderName.Length - index - 1);
                    levelListDetail.alias_name = aliasName;
                    string rootFolderPath = levelFileFolder + "/" + aliasName;
                    LoadLevelFileList(levelListDetail, rootFolderPath);
                }
            }
            DataManager.rootList = levelListDetail;
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UILoadLevel");
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_ClearBrush, true);
        }

        // Recurrence level list files
        void LoadLevelFileList(PBLevelListDetail levelListDetail, string path)
        {
            // Fills one tree node from disk. Each .xml file becomes a summary split at the first
            // underscore, then each subfolder becomes a child node filled the same way. Example:
            // "Forest_12.xml" gives alias_name "Forest" and level_id "12"; "Forest.xml" gives
            // alias "Forest" and an empty level_id.
            string[] files = Directory.GetFiles(path);
            if (files.Length > 0)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    if (!files[i].EndsWith(".xml")) continue;
                    string fileName = Path.GetFileNameWithoutExtension(files[i]);
                    int indexOf = fileName.IndexOf('_');
                    string wbId = string.Empty;
                    string alias = string.Empty;
                    if (indexOf > -1)
                    {
                        wbId = fileName.Substring(0, indexOf);
                        alias = fileName.Substring(indexOf + 1, fileName.Length - indexOf - 1);
                    }
                    else
                    {
                        wbId = fileName;
                    }

                    var level = new PBLevelSummary();
                    level.level_id = alias;
                    level.alias_name = wbId;
                    levelListDetail.levels.Add(level);
                }
                // Levels are ordered by level_id as strings, not numbers, so "10" sorts before
                // "9".
                levelListDetail.levels.Sort((x1, x2) => x1.level_id.CompareTo(x2.level_id));
            }
            string[] folders = Directory.GetDirectories(path);
            if (folders.Length > 0)
            {
                // Subfolders are recursed in GetDirectories order without sorting, and each child
                // path is rebuilt from path plus the folder name with a forward slash.
                for (int i = 0; i < folders.Length; i++)
                {
                    string filderPath = folders[i].Replace("\\", "/");
                    var index = filderPath.LastIndexOf('/');
                    string folderName = filderPath.Substring(index + 1, filderPath.Length - index - 1);
                    var sub = new PBLevelListDetail();
                    sub.sub_lists = new List<PBLevelListDetail>();
                    sub.levels = new List<PBLevelSummary>();
                    sub.alias_name = folderName;
                    levelListDetail.sub_lists.Add(sub);
                    LoadLevelFileList(sub, path + "/" + folderName);
                }
            }
        }

        /// <summary>
        /// Loads the XML file just before the current one in name order within its folder. The
        /// first file has no predecessor, so nothing loads for it. The match against FullPath is an
        /// exact string comparison with the paths GetFiles returns.
        /// </summary>
        public void OnPreLevel()
        {
            string folderPath = EditorLevelManager.GetInstance().LevelDataPath;
            if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
            {
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UISettingPanel");
                return;
            }
            LevelData levelInfo = EditorLevelDataMgr.GetInstance().CurrentLevel;
            string levelPath = levelInfo.Folder;
            string[] files = Directory.GetFiles(levelPath, "*.xml");
            Array.Sort(files);
            for (int i = 1; i < files.Length; i++)
            {
                if (files[i].Equals(levelInfo.FullPath))
                {
                    EditorLevelDataMgr.GetInstance().LoadFileFromLocal(files[i - 1]);
                }
            }
        }

        /// <summary>
        /// Mirror of OnPreLevel: it loads the file after the current one, and nothing for the last
        /// file.
        /// </summary>
        public void OnNextLevel()
        {
            string folderPath = EditorLevelManager.GetInstance().LevelDataPath;
            if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
            {
                MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UISettingPanel");
                return;
            }
            LevelData levelInfo = EditorLevelDataMgr.GetInstance().CurrentLevel;
            string levelPath = levelInfo.Folder;
            string[] files = Directory.GetFiles(levelPath, "*.xml");
            Array.Sort(files);
            for (int i = 0; i < files.Length - 1; i++)
            {
                if (files[i].Equals(levelInfo.FullPath))
                {
                    EditorLevelDataMgr.GetInstance().LoadFileFromLocal(files[i + 1]);
                }
            }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Handler for EventBackToLevelList, whose first parameter is the save type that was
        /// checked. A run type saves and then starts the level.
        /// </summary>
        void ShowSaveUI(ClientEvent eve)
        {
            var type = eve.GetParameter<ESaveType>(0);
            var levelInfo = EditorLevelDataMgr.GetInstance().CurrentLevel;
            if (type == ESaveType.ESave_Run)
            {
                m_NeedRunGame = true;
                SaveAndRun();
                return;
            }
            if (type == ESaveType.ESave_Save)
            {
                // A level without a name goes to the save dialog, and one with a name is
                // saved locally.
                if (string.IsNullOrEmpty(levelInfo.level_name))
                {
                    StartCoroutine(SaveCurrentToNewLevel());
                }
                else
                {
                    StartCoroutine(SaveLevelLocal());
                }
                return;
            }
            if (type == ESaveType.ESave_OtherSave)
            {
                // Save-as makes a copy: a named level gets "_Copy" appended, so "Forest" becomes
                // "Forest_Copy". Clearing LevelId makes OnPushLevelFile create the copy remotely
                // instead of syncing it.
                if (!string.IsNullOrEmpty(levelInfo.level_name))
                {
                    levelInfo.level_name += "_Copy";
                }
                levelInfo.LevelId = string.Empty;
                StartCoroutine(SaveCurrentToNewLevel());
            }
        }

        public void OnLoginGoogle()
        {
            DebugWrapper.GetInstance().Log("OnLoginGoogle");
            IxneLix.Login.LoginManager.GetInstance().StartLoginGoogle();
        }

        public void OnLogout()
        {
        }

        /// <summary>
        /// Writes birth points into the cells with false as the last argument, where FillData
        /// passes true, then waits for the screenshot coroutine before encoding the thumbnail.
        /// </summary>
        IEnumerator PrepareToSave()
        {
            UtilLayer.GetInstance().SetCellsFromBirthPoint(EditorLevelDataMgr.GetInstance().ListCells, EditorLevelDataMgr.GetInstance().DefaultBirthPattern, false);
            yield return CaptureLevelScreenshot();
            // The thumbnail uses the texture from the last capture. If the crop failed, the
            // full screenshot is encoded. The quality is the JPG range 1 to 100.
            EditorLevelDataMgr.GetInstance().thumbnail = m_LevelScreenShot.EncodeToJPG(m_JpgEncodeQuality);
        }

        /// <summary>
        /// m_RunGame is set before the save coroutine starts, so RunGame also honours an
        /// EventRunLevel that arrives meanwhile, until RunLevel clears the flag.
        /// </summary>
        void SaveAndRun()
        {
            // save Birth Point
            UtilLayer.GetInstance().SetCellsFromBirthPoint(EditorLevelDataMgr.GetInstance().ListCells, EditorLevelDataMgr.GetInstance().DefaultBirthPattern, false);
            // set run mark
            m_RunGame = true;
            // run
            StartCoroutine(RunLevelWithSave());
        }

        /// <summary>
        /// A level with no folder or no name goes through the save dialog first and runs only after
        /// that dialog has been shown. Other levels are written straight to their file without a
        /// new thumbnail. The level name is read again after saving.
        /// </summary>
        IEnumerator RunLevelWithSave(PBMatch3Replay replayData = null)
        {
            var lvl = EditorLevelDataMgr.GetInstance().CurrentLevel;
            if (string.IsNullOrEmpty(lvl.Folder) || string.IsNullOrEmpty(lvl.level_name))
            {
                yield return SaveCurrentToNewLevel();
            }
            else
            {
                EditorLevelDataMgr.GetInstance().SaveFileToLocal(lvl.Folder, lvl.level_name, lvl.LevelId);
            }
            RunLevel(EditorLevelDataMgr.GetInstance().CurrentLevel.level_name, replayData);
        }

        /// <summary>
        /// Computes the board range, stores the camera transform and writes birth points;
        /// PassCheckForSaveLevel calls it just before CheckRunGame.
        /// </summary>
        void FillData()
        {
            EditorLevelDataMgr.GetInstance().AutoCaculatRange();
            // save camera transform
            EditorLevelDataMgr.GetInstance().SetCameraData();
            UtilLayer.GetInstance().SetCellsFromBirthPoint(EditorLevelDataMgr.GetInstance().ListCells, EditorLevelDataMgr.GetInstance().DefaultBirthPattern, true);
        }

        /// <summary>
        /// Handler for EventLevelLoaded, whose first parameter is the loaded LevelChessBoard. Each
        /// cell gets its own DrawLayer coroutine, all running side by side, and m_totleCellCount
        /// lets Update tell when they have finished.
        /// </summary>
        void OnLoadEnd(ClientEvent eve)
        {
            // clear left data
            EditorLevelDataMgr.GetInstance().ClearLoadedData();
            LevelChessBoard levelBorad = eve.GetParameter<LevelChessBoard>(0);
            // clear brush data completely
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_RefushData, true);
            // draw after initial
            m_totleCellCount = levelBorad.level_cells.Count;
            for (int i = 0; i < levelBorad.level_cells.Count; i++)
            {
                StartCoroutine(DrawLayer(levelBorad.level_cells[i]));
            }

            // reset boader
            UtilLayer.SetEdge();
            // SetEdge and this call run right after the coroutines start. By then each cell's base
            // chip is placed, since DrawLayer does that before its first wait, but the later
            // layers are not.
            UtilLayer.SetJellySet();
        }

        /// <summary>
        /// Handler for EventTestRun. It does the same check and birth-point step as SaveAndRun, but
        /// passes the replay in the first parameter through to RunLevel.
        /// </summary>
        void OnRunLevel(ClientEvent p_event)
        {
            DebugWrapper.GetInstance().Log("On Exit and Run!");
            if (!PassCheckForSaveLevel(ESaveType.ESave_Run)) return;
            m_NeedRunGame = true;
            // save Birth Point
            UtilLayer.GetInstance().SetCellsFromBirthPoint(EditorLevelDataMgr.GetInstance().ListCells, EditorLevelDataMgr.GetInstance().DefaultBirthPattern, false);
            // set log mark
            m_RunGame = true;
            // run
            PBMatch3Replay replayData = p_event.GetParameter<PBMatch3Replay>(0);
            StartCoroutine(RunLevelWithSave(replayData));
        }

        /// <summary>
        /// Handler for EventRunLevel. It is ignored unless a run is pending, so repeated events
        /// start at most one run each time the flag is set.
        /// </summary>
        void RunGame(ClientEvent p_event)
        {
            if (m_RunGame)
            {
                var replayData = p_event.GetParameter<PBMatch3Replay>(0);
                RunLevel(EditorLevelDataMgr.GetInstance().CurrentLevel.level_name, replayData);
            }
        }

        /// <summary>
        /// Clears the pending flag first, then serializes the current level and enters it by its
        /// file path with the optional replay.
        /// </summary>
        public void RunLevel(string name, PBMatch3Replay replayData = null)
        {
            m_RunGame = false;
            LevelData lvl = EditorLevelDataMgr.GetInstance().CurrentLevel;
            // save info
            var settingPB = lvl.SaveToPB();
            EditorLevelManager.GetInstance().EnterLevel(lvl.FullPath, settingPB, replayData);
        }

        /// <summary>
        /// Places one cell's content in stages with 0.01 s pauses: base chip, gravity side, birth
        /// point, collection entry, portal pair, conveyor link, then the stored layers. Each placed
        /// chip's group index is added to filled_layers_id once. The counter rises when the cell is
        /// done, and belt and gnome data are rebuilt a frame later.
        /// </summary>
        IEnumerator DrawLayer(Cell p_cell)
        {
            PBChip t_chip = EditorChipResourceMgr.GetInstance().GetChipByID(p_cell.init_chip_id);
            if (t_chip != null)
            {
                EditorLevelDataMgr.GetInstance().LoadPlace(p_cell.cell_pos.x, p_cell.cell_pos.y, t_chip, p_cell);
                if (!p_cell.filled_layers_id.Contains((int)t_chip.group_index))
                {
                    p_cell.filled_layers_id.Add((int)t_chip.group_index);
                }
            }
            yield return new WaitForSeconds(0.01f);
            List<object> t_obj = new List<object>();
            t_obj.Add(p_cell.cell_pos.x);
            t_obj.Add(p_cell.cell_pos.y);
            t_obj.Add(p_cell.gravity_side);
            
            // Gravity side is sent as an event carrying x, y and the side, in that order.
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_SetGravitySide, true,0f, t_obj.ToArray());


            if (p_cell.birth_point != null)
            {
                // The birth-point brush type and pattern index are set to this cell's values
                // before LoadPlace is called.
                PBChip birthPoint = EditorChipResourceMgr.GetInstance().GetChipByType(p_cell.birth_point.pattern_type);
                if (birthPoint != null)
                {
                    EditorBrithPointMgr.GetInstance()._currentBrushType = birthPoint.chip_type;
                    EditorBrithPointMgr.GetInstance()._select_index = (int)p_cell.birth_point.pattern_id;
                    EditorLevelDataMgr.GetInstance().LoadPlace(p_cell.cell_pos.x, p_cell.cell_pos.y, birthPoint, p_cell);
                    if (!p_cell.filled_layers_id.Contains((int)birthPoint.group_index))
                    {
                        p_cell.filled_layers_id.Add((int)birthPoint.group_index);
                    }
                }
            }
            yield return new WaitForSeconds(0.01f);
            // chang after BirthPoint
            if (p_cell.collection_point)
            {

                PBChip collectBirthPoint = EditorChipResourceMgr.GetInstance().GetChipByType(EChipType.CT_CollectionEntry);
                if (collectBirthPoint != null)
                {
                    EditorLevelDataMgr.GetInstance().LoadPlace(p_cell.cell_pos.x, p_cell.cell_pos.y, collectBirthPoint, p_cell);
                    if (!p_cell.filled_layers_id.Contains((int)collectBirthPoint.group_index))
                    {
                        p_cell.filled_layers_id.Add((int)collectBirthPoint.group_index);
                    }
                }
            }
            yield return new WaitForSeconds(0.01f);
            if (p_cell.teleporter != null)
            {
                // One PBChip is reused for both ends. The entry goes on this cell, then the exit
                // on the teleporter target. If the exit cannot be placed, the entry is removed
                // again, and SetPortal links the pair only when both placements succeed.
                PBChip porIn = EditorChipResourceMgr.GetInstance().GetChipByType(EChipType.CT_PortalIn);
                PBChip portInChip = new PBChip();
                portInChip.chip_type = EChipType.CT_PortalIn;
                portInChip.group_index = porIn.group_index;
                if (EditorLevelDataMgr.GetInstance().Place(p_cell.cell_pos.x, p_cell.cell_pos.y, portInChip, true, -1, false))
                {
                    porIn = EditorChipResourceMgr.GetInstance().GetChipByType(EChipType.CT_PortalOut);
                    portInChip.chip_type = EChipType.CT_PortalOut;
                    portInChip.group_index = porIn.group_index;
                    if (EditorLevelDataMgr.GetInstance().Place(p_cell.teleporter.x, p_cell.teleporter.y, portInChip, true, -1, false))
                    {
                        EditorLevelDataMgr.GetInstance().SetPortal(p_cell.cell_pos, p_cell.teleporter);
                    }
                    else
                    {
                        porIn = EditorChipResourceMgr.GetInstance().GetChipByType(EChipType.CT_PortalIn);
                        portInChip.chip_type = EChipType.CT_PortalIn;
                        portInChip.group_index = porIn.group_index;
                        EditorLevelDataMgr.GetInstance().Remove(p_cell.cell_pos.x, p_cell.cell_pos.y, portInChip);
                    }
                }
            }
            yield return new WaitForSeconds(0.01f);
            if (p_cell.BeltTranslatePos != null)
            {
                PBChip linkChip = EditorChipResourceMgr.GetInstance().GetChipByType(EChipType.CT_ConveyorBeltLink);
                EditorLevelDataMgr.GetInstance().PlaceLink(p_cell.cell_pos, p_cell.BeltTranslatePos, linkChip);
            }
            yield return new WaitForSeconds(0.01f);
            if (p_cell.cell_layers != null)
            {
                for (int i = 0; i < p_cell.cell_layers.Count; i++)
                {
                    PBChip current_layer_chip = EditorChipResourceMgr.GetInstance().GetChipByID(p_cell.cell_layers[i].chip_id);
                    if (current_layer_chip != null)
                    {
                        if (current_layer_chip.chip_type == EChipType.CT_Wall)
                        {
                            List<PBLayerSide> sides = p_cell.cell_layers[i].sides;
                            if (sides != null)
                            {
                                for (int j = 0; j < sides.Count; j++)
                                {
                                    // j is the side index of the wall; sides with grade -1 are not
                                    // loaded.
                                    if (sides[j].grade != -1)
                                    {
                                        EditorLevelDataMgr.GetInstance().LoadWall(current_layer_chip, p_cell.cell_pos.x, p_cell.cell_pos.y, j, sides[j].grade);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (current_layer_chip.chip_type == EChipType.CT_InitGroup || current_layer_chip.chip_type == EChipType.CT_InitRandom)
                            {
                                // Random and group chips also set the random-chip brush from the
                                // layer's birth pattern before placement.
                                EditorRandomChipManager.GetInstance()._currentBrushType = current_layer_chip.chip_type;
                                EditorRandomChipManager.GetInstance()._select_index = (int)p_cell.cell_layers[i].birth_pattern_id;
                            }
                            // After placement, a 1x2 case also marks the cell below (y + 1) and a
                            // 2x1 case the cell to the right (x + 1) with its group index.
                            // Example: a 1x2 case at (3, 4) marks (3, 5).
                            EditorLevelDataMgr.GetInstance().LoadPlace(p_cell.cell_pos.x, p_cell.cell_pos.y, current_layer_chip, p_cell);
                            // CT_Case2x1 CT_Case1x2
                            if (current_layer_chip.chip_type == EChipType.CT_Case1x2)
                            {
                                var bottom = EditorLevelDataMgr.GetInstance().GetBoardCell(p_cell.cell_pos.x, p_cell.cell_pos.y + 1);
                                if (bottom != null)
                                {
                                    if (!bottom.filled_layers_id.Contains((int)current_layer_chip.group_index))
                                    {
                                        bottom.filled_layers_id.Add((int)current_layer_chip.group_index);
                                    }
                                }
                            }
                            if (current_layer_chip.chip_type == EChipType.CT_Case2x1)
                            {
                                var rightc = EditorLevelDataMgr.GetInstance().GetBoardCell(p_cell.cell_pos.x + 1, p_cell.cell_pos.y);
                                if (rightc != null)
                                {
                                    if (!rightc.filled_layers_id.Contains((int)current_layer_chip.group_index))
                                    {
                                        rightc.filled_layers_id.Add((int)current_layer_chip.group_index);
                                    }
                                }
                            }

                            if (!p_cell.filled_layers_id.Contains((int)current_layer_chip.group_index))
                            {
                                p_cell.filled_layers_id.Add((int)current_layer_chip.group_index);
                            }
                            // Only non-wall layers pause between placements.
                            yield return new WaitForSeconds(0.01f);
                        }
                    }
                }
            }
           
            // The counter rises before this cell's own rebuild a frame later, so Update's check
            // already counts the cell as done at that point.
            m_drawlayerorder++;
            yield return null;
            EditorLevelDataMgr.GetInstance().ConveyorBeltData();
            EditorLevelDataMgr.GetInstance().GnomesData();
        }

        /// <summary>
        /// Delegates to EditorLevelDataMgr; PassCheckForSaveLevel uses is_err to tell blocking
        /// errors from warnings.
        /// </summary>
        public bool CheckRunGame(out string p_err, out bool is_err)
        {
            return EditorLevelDataMgr.GetInstance().CheckLevelDataRunable(out p_err, out is_err);
        }

        #endregion

        #region Internal

        IEnumerator GetLevelTumbsnailWithQRCode(string qrCodeUrl)
        {
            yield break;
        }

        /// <summary>
        /// Hides the UI, then waits for the end of the frame so the screenshot holds the finished
        /// render. It captures the screen and restores the UI before cropping.
        /// </summary>
        IEnumerator CaptureLevelScreenshot()
        {
            // disable unwanted UI
            foreach (var go in m_HideForCapture)
            {
                go.SetActive(false);
            }
            m_GridToDisable.GetComponent<EditorGridPanel>().enabled = false;
            yield return new WaitForEndOfFrame();
            // save screen shot
            var fullScreenshot = ScreenCapture.CaptureScreenshotAsTexture();

            // enable unwanted UI
            m_GridToDisable.GetComponent<EditorGridPanel>().enabled = true;
            foreach (var go in m_HideForCapture)
            {
                go.SetActive(true);
            }

            try
            {
                var offset = m_CaptureOffset;
                var size = m_CaptureSize;
                // GetPixels counts from the bottom-left corner. Offset plus size must fit inside
                // the screen, or the call throws and the full screenshot is used instead.
                var colors = fullScreenshot.GetPixels(offset.x, offset.y, size.x, size.y);
                // Example: offset (100, 50) and size (400, 300) copy 120,000 pixels covering x 100
                // to 499 and y 50 to 349 into a new 400 by 300 texture; Apply uploads them.
                m_LevelScreenShot = new Texture2D(size.x, size.y);
                m_LevelScreenShot.SetPixels(colors);
                m_LevelScreenShot.Apply();
            }
            catch (Exception)
            {
                m_LevelScreenShot = fullScreenshot;
            }
        }

        #endregion
    }
}
