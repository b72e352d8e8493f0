/*
 * Keeps the Match-3 level editor's settings: the level data root, whether tutorials are enabled,
 * and the last edited level folder. The constructor creates the level library, tutorial and editor
 * archive folders if they are missing. It then loads the settings from an XML-serialised protobuf
 * file, writing a default file when loading returns null. Each setter changes the in-memory value
 * first, then reloads the file, patches that one field and saves it. EnterLevel resets editor
 * state and hands the chosen level to the game scene.
 */
using UnityEngine;
using Puzzle.Common;
using System.IO;

using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using NetManagertoLua;
using DisplayResolution;
using UnityEngine.SceneManagement;
using SelbeRix.Config;


namespace SelbeRix.Match3.Editor
{
    public class EditorLevelManager : SingletonBase<EditorLevelManager>
    {
        public event HandleLevelDataPathChanged OnLevelDataPathChanged;
        
        private bool _isTutorialEnabled = false;
        /// <summary>
        /// Settings file lives in the "editor" folder under ArchivesPath, which the constructor
        /// creates before the first load.
        /// </summary>
        private string _settingFilePath = AssetPathDefine.ArchivesPath + "/editor/match3editor.xml";
        private string _levelDataPath = string.Empty;
        private string _lastEditFolder = string.Empty;
        
        public string LevelDataPath => _levelDataPath;
        public bool IsTutorialEnabled => _isTutorialEnabled;
        public string LastEditFolder => _lastEditFolder;

        public EditorLevelManager()
        {
            _levelDataPath = AssetPathDefine.DataPath + "/LevelData/";

            string path = AssetPathDefine.DataPath + "/LevelData/M3 Level Lib/default";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            path = AssetPathDefine.DataPath + "/LevelData/Tutorials/";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            path = AssetPathDefine.ArchivesPath + "/editor";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            // When loading returns null, a default with tutorials off is saved so that later
            // setters find a file to patch.
            PBEditorSetting pbSetting = ProtoBufUtility.LoadPbFromXmlFile<PBEditorSetting>(_settingFilePath);
            if (pbSetting == null)
            {
                pbSetting = new PBEditorSetting();
                pbSetting.enable_tutorial = false;
                ProtoBufUtility.SavePbToXmlFile<PBEditorSetting>(pbSetting, _settingFilePath);
            }
      
            if (pbSetting != null)
            {                
                _isTutorialEnabled = pbSetting.enable_tutorial;             
                _lastEditFolder = pbSetting.last_edit_folder;
            }
            
            // An unset folder falls back to "default", the library subfolder created above.
            if (string.IsNullOrEmpty(_lastEditFolder))
            {
                _lastEditFolder = "default";
            }

        }
        
        /// <summary>
        /// Example: folder "default" gives DataPath + "/LevelData/M3 Level Lib/default".
        /// </summary>
        public string GetFullPath(string folder) => $"{AssetPathDefine.DataPath}/LevelData/M3 Level Lib/{folder}";

        public void ChooseLevelDataPath()
        {
        }        
     
        public void SetTutorialEnabled(bool enabled)
        {
            _isTutorialEnabled = enabled;
            // Reloading the whole setting and changing one field keeps the other stored fields; if
            // the load returns null, only the in-memory flag changes.
            PBEditorSetting pbSetting = ProtoBufUtility.LoadPbFromXmlFile<PBEditorSetting>(_settingFilePath);
            if (pbSetting != null)
            {                
                pbSetting.enable_tutorial = enabled;
                ProtoBufUtility.SavePbToXmlFile<PBEditorSetting>(pbSetting, _settingFilePath);
            }
        }

        public void SetLastEditFolder(string folder)
        {
            _lastEditFolder = folder;
            PBEditorSetting pbSetting = ProtoBufUtility.LoadPbFromXmlFile<PBEditorSetting>(_settingFilePath);
            if (pbSetting != null)
            {
                pbSetting.last_edit_folder = folder;
                ProtoBufUtility.SavePbToXmlFile<PBEditorSetting>(pbSetting, _settingFilePath);
            }
        }

        public void EnterLevel(string levelFullPath, PBLevelSetting pbLevel, PBMatch3Replay replayData = null)
        {
            // Clears the brush, resets event counts and stores the level and replay in the play
            // data, all before LoadScene.
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_ClearBrush);

            EventCount.GetInstance().Clear();
            Match3PlayData.GetInstance().SetLevelData(levelFullPath, pbLevel);
            Match3PlayData.GetInstance().ReplayData = replayData;
            
            SceneManager.LoadScene(GameViewUtils.GameSceneName);
        }

        public void SaveAsLastPlayLevel(string savePath)
        {
            // Stored under the "LastLevelFile" key; Save writes the preferences out at once.
            PlayerPrefs.SetString("LastLevelFile", savePath);
            PlayerPrefs.Save();
        }
    }
}
