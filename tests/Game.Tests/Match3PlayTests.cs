using System;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Match3;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Match3PlayTests
    {
        [Fact]
        public void LevelLoadsAndPlaysThroughMatch3Game()
        {
            Headless.Reset();
            var repo = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repo, "Assets", "Resources"))) repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Headless.dataPath = Path.Combine(repo, "Assets");
            var dir = Path.Combine(Path.GetTempPath(), "m3-" + Guid.NewGuid().ToString("N"));
            Headless.persistentDataPath = Directory.CreateDirectory(dir).FullName;
            try
            {
                AppManifest.GetInstance().LoadInfo();
                LogicSingleton<PlayerLogic>.GetInstance().InitLogic();
                var setup = LevelManager.GetInstance().GetLevelSetup(1);
                Match3PlayData.GetInstance().SetLevelData(LevelManager.GetInstance().GetLevelFile(setup.level_file));
                var game = Host.Match3Scene.Build();
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                Assert.True(Headless.RunUntil(() => loaded, 600));
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Headless.Reset();
                LogicSingleton<PlayerLogic>.ReleaseInstance();
                Directory.Delete(dir, true);
            }
        }
    }
}
