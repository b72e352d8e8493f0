using System;
using System.IO;
using System.Linq;
using SelbeRix;
using SelbeRix.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TownTests
    {
        [Fact]
        public void PathGoesRoundAWallThroughItsGap()
        {
            var grid = new GridContainer(null, 5, 5, 1f / Mathf.Cos(MapEditor.tileRad), 1f, 0);
            grid.CreateGrid();
            for (int r = 0; r < 4; r++)
                grid[r * 5 + 2].available = false;

            var path = new PathFindingTool(grid[0].pivot, grid[4].pivot, grid).GetPath().ToList();

            Assert.Same(grid[0], path.First());
            Assert.Same(grid[4], path.Last());
            Assert.All(path, e => Assert.True(e.available));
            Assert.Contains(grid[4 * 5 + 2], path);
            for (int i = 1; i < path.Count; i++)
                Assert.Contains(path[i], grid.GetSurroundingDatas(path[i - 1]));
        }

        // On an open grid a walk takes the straight diagonal, also from or to the last column.
        [Fact]
        public void PathCrossesAnOpenGridByTheShortestWay()
        {
            var grid = new GridContainer(null, 5, 5, 1f / Mathf.Cos(MapEditor.tileRad), 1f, 0);
            grid.CreateGrid();
            Assert.Equal(5, new PathFindingTool(grid[4].pivot, grid[20].pivot, grid).GetPath().Count);
            Assert.Equal(5, new PathFindingTool(grid[3].pivot, grid[20].pivot, grid).GetPath().Count);
        }

        // From what LaunchGame leaves (bundles installed, manifest, UI canvases, a saved profile) into the town.
        internal static void EnterTown(Action<SelbeRix.Config.PBPlayerProfile> player)
        {
            Headless.Reset();
            ForgetMap();
            var assets = Headless.dataPath = TestFolders.Assets;
            Headless.persistentDataPath = TestFolders.Device;
            Headless.SceneBuilder = Host.Scenes.Build;
            var res = Path.Combine(assets, "StreamingAssets/res_android");
            foreach (var f in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
            {
                // The game fixes its folders once per process (AssetPathDefine), as on a device.
                var to = Path.Combine(AssetPathDefine.CachedBundlePath, Path.GetRelativePath(res, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to, true);
            }
            AppManifest.GetInstance().LoadInfo();
            Host.Scenes.Canvases();
            var profile = ProtoBuf.Serializer.DeepClone(LogicSingleton<PlayerDataManager>.GetInstance().GetNewbiesConfig().newbie_profile);
            player(profile);
            PlayerDataManager.SavePlayerProfile(profile);
            GameManager.instance.LoadMetaGameLogin();
        }

        // Leaves no profile behind for the next test.
        internal static void LeaveTown()
        {
            Headless.Reset();
            File.Delete(PlayerDataManager.PlayerProfileFilePath);
            File.Delete(PlayerDataManager.PlayerProfileABFilePath);
            PlayerDataManager.m_PlayerProfileCache = null;
            LogicSingleton<PlayerLogic>.ReleaseInstance();
            // The town's panels went with the reset: UIPanelManager makes them anew (the task tip panel with the next town's UI).
            LogicSingleton<UIPanelManager>.ReleaseInstance();
            ForgetMap();
        }

        // The map the game keeps for its process (MapManager lives on with it) and the map's cache file belong to one player.
        static void ForgetMap()
        {
            typeof(MapManager).GetField("_cachedMap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            File.Delete(MapManager.GetCachedFilePath(MapManager.DefaultMapId));
        }

        // The HUD over the map shows the profile's coins and hearts.
        [Fact]
        public void MetaGameSceneReachesTheHudWithTheProfilesCoinsAndHearts()
        {
            try
            {
                EnterTown(p => { p.account.user_id = "townplayer"; p.balance.gold_coin = 1234; p.balance.heart = 3; });
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 600));
                // MapTest's tiles (one a chunk) in the 13x13 chunks around the centre, streamed in, its 4 clouds, 4 weeds on 4 grass, the house, the town hall,
                // the old shed and the small car.
                Assert.Equal(13 * 13 + 4 + 8 + 4, UnityEngine.Object.FindObjectsOfType<MapElement>().Length);
                var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy).ToDictionary(t => t.transform.parent.name + "/" + t.name, t => t.text);
                Assert.Equal("1234", texts["image_gold/Text"]);
                Assert.Equal("3", texts["image_power/Num"]);
                // Entering the town stages the login character (990000001) at the map's nav point 1.
                Assert.True(Host.Program.Run(() => CharacterManager.instance.GetCharacter(101)?.gameObject.activeSelf == true, 300));
                Assert.Equal((Vector2)NavigationPointManager.GetInstance().GetNavPoint(1).position, (Vector2)CharacterManager.instance.GetCharacter(101).transform.position);
            }
            finally
            {
                LeaveTown();
            }
        }
    }
}
