/*
 * Replays a recorded match-3 replay in the editor. BeginReplay reads a protobuf replay file and
 * makes sure the level it names exists as a local file, writing it out as XML when only the game's
 * LevelManager has it. It then loads that file into the editor's level data, closes the replay
 * panel and pushes the run-level event carrying the replay. BeginReplay is an iterator, so it only
 * runs when started as a coroutine, as the replay panel does.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using SelbeRix.Match3;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using ProtoBuf;
using NetManagertoLua;
namespace SelbeRix.Match3.Editor
{
    public class EditorReplayMonitor : SingletonBase<EditorReplayMonitor>
    {
        public IEnumerator BeginReplay(string filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                PBMatch3Replay data = Serializer.Deserialize<PBMatch3Replay>(fs);
                if (data == null)
                {
                    yield break;
                }
                // level_folder is read as a path under the editor's level data folder. The level
                // is looked up by that name only when no file exists there.
                string path = string.Format("{0}/{1}", EditorLevelManager.GetInstance().LevelDataPath, data.level_folder);
                if (!File.Exists(path))
                {
                    // A town level's replay names the game's level file: that level comes into the library's default folder.
                    PBLevelSetting level = MonoBehaviourSingleton<LevelManager>.instance.GetLevelFile(data.level_folder);
                    if (level == null)
                    {
                        yield break;
                    }
                    path = string.Format("{0}/{1}_{2}.xml", EditorLevelManager.GetInstance().GetFullPath("default"), level.level_name, level.level_id);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (StreamWriter writer = new StreamWriter(path))
                    {
                        new System.Xml.Serialization.XmlSerializer(typeof(PBLevelSetting)).Serialize(writer, level);
                    }
                }
                EditorLevelDataMgr.GetInstance().LoadFileFromLocal(path);
                // The run event is pushed only after these ten yielded frames, so it always comes
                // that many frames after the level file is loaded.
                for (int i = 0; i < 10; i++)
                {
                    yield return null;
                }
                EditorUIMgr.GetInstance().HideUI("UIReplayPanel", false, false);
                MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_RunLevel,
                    true, 0f, new object[] { data });
            }
        }

        public void StopPlay()
        {
        }
    }
}
