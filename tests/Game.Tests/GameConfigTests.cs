using System;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameConfigTests
    {
        static string AssetsPath()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "Assets");
        }

        [Fact]
        public void ReadsATableAndSheetRowsById()
        {
            Headless.Reset();
            Headless.dataPath = AssetsPath();
            var configs = MonoBehaviourSingleton<GameConfigManager>.GetInstance();

            PBLevelSetupList levels = configs.GetXmlByName<PBLevelSetupList>("levels_setup");
            Assert.Equal("level_2", levels.main_levels[1].level_file);
            Assert.Same(levels, configs.GetXmlByName<PBLevelSetupList>("levels_setup"));
            Assert.Null(configs.GetXmlByName<PBLevelSetupList>("no_such_table"));

            Assert.Equal("Harbour", configs.GetISheetById<PBPermit>(2).areaName);
            Assert.Null(configs.GetISheetById<PBPermit>(3));
        }
    }
}
