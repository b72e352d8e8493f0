using System;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Match3;
using SelbeRix.Match3.Display;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Match3PlayTests
    {
        static GameStateMachine.eStateType State => FSMManager.Inst.GameStateMachine.GetCurrentStateType();

        // The game scene with level <idx> of levels_setup loaded through Match3Game, for a fresh player.
        static void Run(int idx, System.Action play)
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
                var setup = LevelManager.GetInstance().GetLevelSetup(idx);
                Match3PlayData.GetInstance().GameState = Match3PlayData.PlayState.E_Game;
                Match3PlayData.GetInstance().SetLevelData(LevelManager.GetInstance().GetLevelFile(setup.level_file));
                Host.Match3Scene.Build();
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                Assert.True(Headless.RunUntil(() => loaded, 600));
                play();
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

        // Swaps while the board waits for input, until <steps> steps are used or the level ends; returns the steps used.
        static int Play(int steps)
        {
            var board = LevelController.Inst.Level.ChessBoard;
            var goal = LevelController.Inst.Level.LevelGoal;
            bool Waiting() => State == GameStateMachine.eStateType.Wait
                && FSMManager.Inst.InputStateMachine.GetCurrentStateType() == InputStateMachine.eStateType.WaitUserInput;
            bool Ending() => (State >= GameStateMachine.eStateType.AddSteps && State <= GameStateMachine.eStateType.GameSuccess)
                || (State >= GameStateMachine.eStateType.EndingCheckGoals && State <= GameStateMachine.eStateType.EndingTriggerBonus);
            int left = goal.LeftSteps;
            for (int tries = 0; left - goal.LeftSteps < steps && tries < 3 * steps && Headless.RunUntil(() => Waiting() || Ending(), 2000) && Waiting(); tries++)
            {
                var (from, to) = FindSwap(board);
                Drag(from, to);
                Headless.Step(2);
            }
            return left - goal.LeftSteps;
        }

        [Fact]
        public void LevelIsWonWhenTheGoalIsCollected()
        {
            Run(1, () =>
            {
                int used = Play(20);
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.GameSuccess, 3000));
                var goal = LevelController.Inst.Level.LevelGoal;
                Assert.True(goal.IsAllCollected());
                // The steps left were turned into bonuses at the end.
                Assert.True(used < 20);
                Assert.Equal(0, goal.LeftSteps);
            });
        }

        [Fact]
        public void OutOfStepsOffersStepsForCoinsThenFails()
        {
            Run(2, () =>
            {
                Assert.Equal(1, Play(1));
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.AddSteps, 3000));
                // LevelContinue's buy button: 5 steps for 90 of the player's 500 coins.
                ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, true);
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.Wait, 300));
                Assert.Equal(5, LevelController.Inst.Level.LevelGoal.LeftSteps);
                Assert.Equal(410, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(SelbeRix.Config.ECurrencyXType.Currency_Coin));
                Assert.Equal(5, Play(5));
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.AddSteps, 3000));
                // Its close button: the level is lost.
                ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, false);
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.GameFail, 300));
            });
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
