/*
 * Loads configuration from the test assets folder. It checks that named tables are read once and
 * cached, and that sheet rows are looked up by id, with null for unknown names and ids.
 */
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameConfigTests
    {
        [Fact]
        public void ReadsATableAndSheetRowsById()
        {
            Headless.Reset();
            // The data path must be set before the manager is fetched, so that tables load from
            // the test assets.
            Headless.dataPath = TestFolders.Assets;
            var configs = MonoBehaviourSingleton<GameConfigManager>.GetInstance();

            PBLevelSetupList levels = configs.GetXmlByName<PBLevelSetupList>("levels_setup");
            Assert.Equal("level_2", levels.main_levels[1].level_file);
            // The second lookup returns the same object, so tables are cached after the first
            // read.
            Assert.Same(levels, configs.GetXmlByName<PBLevelSetupList>("levels_setup"));
            Assert.Null(configs.GetXmlByName<PBLevelSetupList>("no_such_table"));

            Assert.Equal("Harbour", configs.GetISheetById<PBPermit>(2).areaName);
            Assert.Null(configs.GetISheetById<PBPermit>(3));
        }
    }
}
