using System;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Match3;
using SelbeRix.Match3.Display;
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
            var cached = AssetPathDefine.CachedBundlePath;
            AssetPathDefine.CachedBundlePath = Path.Combine(dir, AssetPathDefine.BundleFolder);
            var bundles = Path.Combine(Headless.dataPath, "StreamingAssets", "res_android");
            foreach (var f in Directory.GetFiles(bundles, "*", SearchOption.AllDirectories))
            {
                var to = f.Replace(Headless.dataPath + "/StreamingAssets", dir);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            try
            {
                AppManifest.GetInstance().LoadInfo();
                LogicSingleton<PlayerLogic>.GetInstance().InitLogic();
                var setup = LevelManager.GetInstance().GetLevelSetup(1);
                Match3PlayData.GetInstance().SetLevelData(LevelManager.GetInstance().GetLevelFile(setup.level_file));
                Host.Match3Scene.Build();
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                Assert.True(Headless.RunUntil(() => loaded, 600));
                var fsm = FSMManager.Inst;
                var board = LevelController.Inst.Level.ChessBoard;
                bool Waiting() => fsm.GameStateMachine.GetCurrentStateType() == GameStateMachine.eStateType.Wait
                    && fsm.InputStateMachine.GetCurrentStateType() == InputStateMachine.eStateType.WaitUserInput;
                bool Ended() => fsm.GameStateMachine.GetCurrentStateType() == GameStateMachine.eStateType.GameSuccess
                    || fsm.GameStateMachine.GetCurrentStateType() == GameStateMachine.eStateType.GameFail;
                int swaps = 0;
                while (Headless.RunUntil(() => Waiting() || Ended(), 2000) && !Ended() && swaps < 30)
                {
                    var (from, to) = FindSwap(board);
                    Drag(from, to);
                    swaps++;
                    Headless.Step(2);
                }
                Assert.Equal(GameStateMachine.eStateType.GameSuccess, fsm.GameStateMachine.GetCurrentStateType());
                var goal = LevelController.Inst.Level.LevelGoal;
                Assert.True(goal.IsAllCollected());
                // The steps left were turned into bonuses at the end.
                Assert.True(swaps < 20);
                Assert.Equal(0, goal.LeftSteps);
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Headless.Reset();
                LogicSingleton<PlayerLogic>.ReleaseInstance();
                AssetPathDefine.CachedBundlePath = cached;
                Directory.Delete(dir, true);
            }
        }

        static uint Chip(ChessBoard board, int x, int y)
        {
            var c = board.GetCell(x, y);
            return c != null && c.HasMatchChip ? c.FirstMatchChipNode.Value.ChipId : 0;
        }

        // A swap of neighbours that lines up three of a colour, preferring the goal colour 1.
        static (Position, Position) FindSwap(ChessBoard board)
        {
            var found = new System.Collections.Generic.List<(Position, Position, uint)>();
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 6; y++)
                    foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    {
                        if (x + dx > 5 || y + dy > 5) continue;
                        var g = new uint[6, 6];
                        for (int i = 0; i < 6; i++) for (int j = 0; j < 6; j++) g[i, j] = Chip(board, i, j);
                        (g[x, y], g[x + dx, y + dy]) = (g[x + dx, y + dy], g[x, y]);
                        for (int i = 0; i < 6; i++)
                            for (int j = 0; j < 6; j++)
                                if (g[i, j] != 0 && ((i < 4 && g[i + 1, j] == g[i, j] && g[i + 2, j] == g[i, j]) || (j < 4 && g[i, j + 1] == g[i, j] && g[i, j + 2] == g[i, j])))
                                    found.Add((new Position(x, y), new Position(x + dx, y + dy), g[i, j]));
                    }
            Assert.NotEmpty(found);
            var best = found.Find(f => f.Item3 == 1);
            if (best.Item3 == 0) best = found[0];
            return (best.Item1, best.Item2);
        }

        // Press on one cell, move onto its neighbour, release: the mouse as GeneralInput reads it.
        static void Drag(Position from, Position to)
        {
            Vector3 Screen(Position p)
            {
                foreach (var input in UnityEngine.Object.FindObjectsOfType<CellInput>())
                    if (input.Pos.X == p.X && input.Pos.Y == p.Y) return Camera.main.WorldToScreenPoint(input.transform.position);
                throw new Exception("no cell at " + p.X + "," + p.Y);
            }
            Input.mousePosition = Screen(from);
            Input.Press(KeyCode.Mouse0);
            Headless.Step();
            Input.mousePosition = Screen(to);
            Headless.Step();
            Input.Release(KeyCode.Mouse0);
            Headless.Step();
        }
    }
}
