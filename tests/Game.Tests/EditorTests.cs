using System.IO;
using System.Xml.Serialization;
using SelbeRix.Config;
using SelbeRix.Match3.Editor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EditorTests
    {
        [Fact]
        public void SaveWritesNameIdXmlAndKeepsThePreviousFileAsBak()
        {
            Headless.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "editor_" + Path.GetRandomFileName()) + "/";
            var mgr = EditorLevelDataMgr.GetInstance();
            mgr.CurrentLevel = new LevelData();
            mgr.SaveFileToLocal(dir, "forest", "7");
            mgr.SaveFileToLocal(dir, "forest", "7");

            string path = dir + "forest_7.xml";
            Assert.True(File.Exists(path + ".bak"));
            Assert.Equal(path, PlayerPrefs.GetString("LastLevelFile"));
            using (var file = File.OpenRead(path))
            {
                var setting = (PBLevelSetting)new XmlSerializer(typeof(PBLevelSetting)).Deserialize(file);
                Assert.Equal("7", setting.level_id);
                Assert.Equal("forest", setting.level_name);
            }
            Directory.Delete(dir, true);
        }
    }
}
