using System;
using System.IO;
using System.Linq;
using SelbeRix;
using SelbeRix.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // MapTest: 27x27 grids in 2x2 chunks (the right and top edge chunks one grid wide), a tile on each chunk's first grid,
    // nav points 1-4, the house 1001 at (15,16), clouds (status 1) at (11..12,16..17), weeds over grass (status 3) at (14..15,10..11)
    // and a lane paved by status 4 at (13,5..8).
    public class TownMapTests
    {
        internal static GridContainer Grid => MapManager.gridContainer;
        internal static int I(int c, int r) => r * 27 + c;
        static bool Tile(int c, int r) => Grid[I(c, r)][EMapGridLayer.ML_FirstTile] != null;
        static CameraController Cam => CameraController.instance;
        static Vector3 OnGrid => Grid.TransCoordinate(Cam.transform.position);

        // Into the town with a fresh profile, until the map is in and the entry glide and zoom are done.
        internal static void Town(Action test, Action<PBPlayerProfile> player = null)
        {
            try
            {
                TownTests.EnterTown(p => { p.account.user_id = "townplayer"; player?.Invoke(p); });
                Panels();
                Host.Program.Run(() => Host.Scenes.AtTown() && MapManager.instance.State == MapManager.eInitState.LoadFinished, 900);
                Assert.Equal((true, MapManager.eInitState.LoadFinished), (Host.Scenes.AtTown(), MapManager.instance.State));
                Headless.Step(60);
                test();
            }
            finally
            {
                TownTests.LeaveTown();
            }
        }

        // The event system and the town's panels LaunchGame leaves (GameManager.Initialize preloads them).
        internal static void Panels()
        {
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            ResourcePreloadManager.instance.PreloadOnGameInitialize();
        }

        internal static Vector2 OnScreen(GameObject go) => Camera.main.WorldToScreenPoint(go.transform.position);

        // A finger pressed at screen point a, moved to b over some frames and lifted, as the host's drag gives it.
        internal static void Finger(Vector2 a, Vector2 b, int frames = 5, GameObject on = null, int hold = 0)
        {
            Input.mousePosition = a;
            Input.Press(KeyCode.Mouse0);
            if (on != null) UnityEngine.EventSystems.PointerInput.Down(on, a);
            Headless.Step();
            for (int i = 1; a != b && i <= frames; i++)
            {
                Input.mousePosition = Vector2.Lerp(a, b, (float)i / frames);
                if (on != null) UnityEngine.EventSystems.PointerInput.Drag(Input.mousePosition);
                Headless.Step();
            }
            Headless.Step(hold);
            if (on != null) UnityEngine.EventSystems.PointerInput.Up();
            Input.Release(KeyCode.Mouse0);
            Headless.Step();
        }

        static void Glide(Vector3 to)
        {
            bool arrived = false;
            Cam.MoveToPos(to, true, () => arrived = true);
            Assert.True(Host.Program.Run(() => arrived, 300));
            Headless.Step(20);
        }

        [Fact]
        public void MapStreamsChunksAroundTheCameraAsItGlides()
        {
            Town(() =>
            {
                // From the centre, the 13x13 chunks around it are in; the right-edge chunk column is not.
                Assert.True(Tile(0, 0) && Tile(24, 24));
                Assert.False(Tile(26, 0));
                Glide(Grid[I(24, 13)].pivot);
                Assert.InRange(OnGrid.x, 0, Grid.Max_X - 2 - Cam.springRange + 0.01f); // held inside the map, short of the corner asked for
                Assert.True(Tile(26, 12) && Tile(26, 0));
                Assert.False(Tile(0, 12));
                Glide(Grid[I(2, 13)].pivot);
                Assert.True(Tile(0, 12));
                Assert.False(Tile(26, 12));
            });
        }

        [Fact]
        public void CameraPansThrowsAndSpringsBackInsideTheMap()
        {
            Town(() =>
            {
                Vector2 mid = new Vector2(Screen.width / 2, Screen.height / 2);
                // The map follows the finger: dragging left moves the camera right, and it glides on after the release.
                var start = Cam.transform.position;
                Finger(mid, mid - new Vector2(300, 0));
                var released = Cam.transform.position;
                Assert.True(released.x > start.x + 0.5f);
                Headless.Step(30);
                Assert.True(Cam.transform.position.x > released.x);
                // Glided near the bottom-right edge, then dragged past it: held at the edge, then sprung back inside.
                Glide(Grid[I(13, 0)].pivot);
                Assert.InRange(OnGrid.y, 2 + Cam.springRange - 0.01f, 2 + Cam.springRange + 0.2f);
                var p = OnScreen(Cam.gameObject);
                Finger(p, p + new Vector2(-400, 200), 10);
                Assert.InRange(OnGrid.y, 2 - 0.01f, 2 + 0.5f);
                Headless.Step(120);
                Assert.InRange(OnGrid.y, 2 + Cam.springRange - 0.2f, 2 + Cam.springRange + 0.2f);
            });
        }

        [Fact]
        public void CameraStaysWhereAFingerHeldStillIsLifted()
        {
            Town(() =>
            {
                Vector2 mid = new Vector2(Screen.width / 2, Screen.height / 2);
                Finger(mid, mid - new Vector2(300, 0), 5, null, 20);
                var lifted = Cam.transform.position;
                Headless.Step(30);
                Assert.Equal(lifted, Cam.transform.position);
            });
        }

        [Fact]
        public void PinchZoomsAndSpringsBackIntoTheScaleRange()
        {
            Town(() =>
            {
                Touch F(int id, float x, TouchPhase phase) => new Touch { fingerId = id, position = new Vector2(x, 900), phase = phase };
                Input.touches = new[] { F(0, 500, TouchPhase.Began), F(1, 580, TouchPhase.Began) };
                Headless.Step();
                for (int i = 1; i <= 20; i++)
                {
                    Input.touches = new[] { F(0, 500 - 40 * i, TouchPhase.Moved), F(1, 580 + 40 * i, TouchPhase.Moved) };
                    Headless.Step();
                }
                // Spreading the fingers zooms in, down to half a unit under the smallest size.
                Assert.Equal(Cam.minScale - Cam.scaleSpringRange, Cam.CameraSize, 3);
                Input.touches = new[] { F(0, -300, TouchPhase.Ended), F(1, 1380, TouchPhase.Ended) };
                Headless.Step();
                Input.touches = null;
                Headless.Step(30);
                Assert.InRange(Cam.CameraSize, Cam.minScale, Cam.minScale + 0.05f);
            });
        }

        // A quest's step as its story tree runs it: one task node of task taskId.
        internal static BehaviorDesigner.Runtime.BehaviorTree Quest(string node, int taskId = 0)
        {
            var bt = new GameObject("step").AddComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            bt.tree = "{\"variables\": [{\"name\": \"taskId\", \"type\": \"SharedInt\", \"value\": " + taskId + "}], \"root\": " + node + "}";
            return bt;
        }

        static void Step(string node)
        {
            var bt = Quest(node);
            Assert.True(Host.Program.Run(() => bt.ExecutionStatus == BehaviorDesigner.Runtime.Tasks.TaskStatus.Success, 600));
        }

        static T[] On<T>(params int[] grids) where T : Component => grids.Select(g => Grid[g]).SelectMany(e => Enumerable.Range(0, 7).Select(l => e[(EMapGridLayer)l])).Where(m => m != null).Select(m => m.GetComponent<T>()).Where(c => c != null).ToArray();

        [Fact]
        public void QuestStepsClearCloudsAndTheMapCacheKeepsIt()
        {
            var cloud = new[] { I(11, 16), I(12, 16), I(11, 17), I(12, 17) };
            Town(() =>
            {
                Glide(Grid[cloud[0]].pivot);
                var clouds = On<Cloud>(cloud);
                Assert.Equal(4, clouds.Length);
                Step("{\"type\": \"RemoveCloud\", \"_areaId\": \"1\", \"_stepId\": 1}");
                // Each cloud shrank away, then the step took them off the map.
                Assert.Empty(On<Cloud>(cloud));
                Assert.All(clouds, c => Assert.Equal(Vector3.zero, c.transform.localScale));
                // A step already shown ends its wait at once: nothing on the map changes.
                var flag = MapManager.instance.ChangeMapStatusStep("1", 1);
                Assert.True(Host.Program.Run(() => !flag.keepWaiting, 10));
                LogicSingleton<PlayerLogic>.GetInstance().MapLogic.ConfirmMapStatus();
                // The next visit reads the map from the cache the change is saved in.
                var cached = ProtoBuf.Serializer.Deserialize<PBMap>(new MemoryStream(File.ReadAllBytes(MapManager.GetCachedFilePath(MapManager.DefaultMapId))));
                Assert.All(cloud, g => Assert.DoesNotContain(cached.chunks.SelectMany(c => c.grids).Single(x => x.grid_idx == g).layers, l => l.layer == EMapGridLayer.ML_SecondTile));
            });
        }

        [Fact]
        public void QuestStepsClearTheWeedsTrimTheGrassAndPaveTheLane()
        {
            var lot = new[] { I(14, 10), I(15, 10), I(14, 11), I(15, 11) };
            var lane = Enumerable.Range(5, 4).Select(r => I(13, r)).ToArray();
            Town(() =>
            {
                Glide(Grid[I(14, 8)].pivot);
                var grass = On<Grass>(lot);
                Assert.Equal((4, 4), (On<Weed>(lot).Length, grass.Length));
                Step("{\"type\": \"RemoveWeed\", \"areaId\": \"3\", \"stepId\": 1}");
                Assert.Empty(On<Weed>(lot));
                Assert.All(lot, g => Assert.Equal("map/Lawn", Grid[g][EMapGridLayer.ML_ThirdTile].assetsPath));
                Assert.Empty(On<Road>(lane));
                Step("{\"type\": \"PavingTile\", \"areaId\": \"4\", \"stepId\": 1}");
                // The lane's road tiles came in clear and were painted in.
                var roads = On<Road>(lane);
                Assert.Equal(4, roads.Length);
                Headless.Step(40);
                Assert.All(roads, r => Assert.Equal(Color.white, r.GetComponent<SpriteRenderer>().color));
            });
        }

        // Rules

        [Fact]
        public void RoadManagerReadsTheRoadsTheMapEditorWrites()
        {
            var saved = Headless.streamingAssetsPath;
            Headless.streamingAssetsPath = Path.Combine(Path.GetTempPath(), "roads" + Guid.NewGuid().ToString("N"));
            try
            {
                var roads = new RoadManifest();
                roads.districtRoads.Add(new MapRoad(1) { gridIndex = { 3, 4, 5 } });
                roads.mapRoads.Add(new MapRoad(7) { gridIndex = { 30 } });
                MapUtility.SerializeRoadData(roads, GameDefines.DIRECTORY_SAVEDATA_ROAD);
                var reader = new GameObject().AddComponent<RoadManager>();
                Headless.Step(2);
                Assert.Equal(new[] { 3, 4, 5 }, reader.GetRoad(1, RoadManager.RoadType.DistrictRoad).gridIndex);
                Assert.Equal(new[] { 30 }, reader.GetRoad(7, RoadManager.RoadType.MapRoad).gridIndex);
                Assert.Null(reader.GetRoad(7, RoadManager.RoadType.DistrictRoad));
            }
            finally
            {
                Directory.Delete(Headless.streamingAssetsPath, true);
                Headless.streamingAssetsPath = saved;
                Headless.Reset();
            }
        }

        [Fact]
        public void GridCoordinatesRoundTripAndEveryGridFindsItsPackedChunkSlot()
        {
            var map = ProtoBuf.Serializer.Deserialize<PBMap>(File.OpenRead(Path.Combine(Headless.dataPath, "StreamingAssets/MapData/MapTest.map")));
            var grid = new GridContainer(map);
            grid.CreateGrid();
            for (int i = 0; i < grid.Count; i += 7)
            {
                Assert.Equal(i, grid.GetGridIndexByPos(grid[i].pivot));
                var back = grid.DeTransCoordinate(grid.TransCoordinate(grid[i].pivot));
                Assert.True(Vector2.Distance(grid[i].pivot, back) < 1e-3f, $"grid {i}: {back} for {grid[i].pivot}");
            }
            Assert.Equal((14, 14), (grid.chunkColCount, grid.chunkRowCount));
            var mm = new GameObject().AddComponent<MapManager>();
            foreach (var chunk in map.chunks)
                for (int k = 0; k < chunk.grids.Count; k++)
                {
                    mm.GetChunkIdxByGridIdx(map.col, map.row, map.chunk_size, chunk.grids[k].grid_idx, out var c, out var inChunk);
                    Assert.Equal((chunk.chunk_idx, k), (c, inChunk));
                }
            Headless.Reset();
        }
    }
}
