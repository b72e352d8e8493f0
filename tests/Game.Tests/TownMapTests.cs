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
    // nav points 1-4, the house 1001 at (15,16) and a cloud area (status 1) at (11..12,16..17).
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
                // The town's panels LaunchGame preloads (GameManager.Initialize).
                ResourcePreloadManager.instance.PreloadOnGameInitialize();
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

        // A finger pressed at screen point a, moved to b over some frames and lifted, as the host's drag gives it.
        internal static void Finger(Vector2 a, Vector2 b, int frames = 5, GameObject on = null)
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
                var p = (Vector2)Camera.main.WorldToScreenPoint(Cam.transform.position);
                Finger(p, p + new Vector2(-400, 200), 10);
                Assert.InRange(OnGrid.y, 2 - 0.01f, 2 + 0.5f);
                Headless.Step(120);
                Assert.InRange(OnGrid.y, 2 + Cam.springRange - 0.2f, 2 + Cam.springRange + 0.2f);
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

        [Fact]
        public void QuestStepClearsCloudsAndTheMapCacheKeepsIt()
        {
            var cloud = new[] { I(11, 16), I(12, 16), I(11, 17), I(12, 17) };
            Town(() =>
            {
                Glide(Grid[cloud[0]].pivot);
                Assert.All(cloud, g => Assert.NotNull(Grid[g][EMapGridLayer.ML_SecondTile]?.GetComponent<Cloud>()));
                var flag = MapManager.instance.ChangeMapStatusStep("1", 1);
                Assert.True(Host.Program.Run(() => !flag.keepWaiting, 120));
                Assert.All(cloud, g => Assert.Null(Grid[g][EMapGridLayer.ML_SecondTile]));
                // A step already shown ends its wait at once: nothing on the map changes.
                flag = MapManager.instance.ChangeMapStatusStep("1", 1);
                Assert.True(Host.Program.Run(() => !flag.keepWaiting, 10));
                LogicSingleton<PlayerLogic>.GetInstance().MapLogic.ConfirmMapStatus();
                // The next visit reads the map from the cache the change is saved in.
                var cached = ProtoBuf.Serializer.Deserialize<PBMap>(new MemoryStream(File.ReadAllBytes(MapManager.GetCachedFilePath(MapManager.DefaultMapId))));
                Assert.All(cloud, g => Assert.DoesNotContain(cached.chunks.SelectMany(c => c.grids).Single(x => x.grid_idx == g).layers, l => l.layer == EMapGridLayer.ML_SecondTile));
            });
        }

        // Rules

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
