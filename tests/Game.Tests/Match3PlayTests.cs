/*
 * Runs the match-3 game scene headlessly for tests. Run gives each test a fresh player and a
 * temporary folder, loads a level given either by index or as a setting, calls the test body once
 * loading ends, and then restores the shared statics and deletes the folder. Inside that body,
 * Play, FindSwap and Drag turn the board's chip ids into simulated mouse swaps, while Settle and
 * State poll the game state machine between Headless steps. The others read the LevelController
 * and FSMManager singletons that Run builds, so they are only called from within a Run body.
 */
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
        /// <summary>
        /// Read fresh on each call; the waits poll it through Headless.RunUntil, which steps frames
        /// until the condition holds or the step limit runs out.
        /// </summary>
        internal static GameStateMachine.eStateType State => FSMManager.Inst.GameStateMachine.GetCurrentStateType();

        // Until the board waits for input.
        internal static void Settle() => Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.Wait, 2000));

        /// <summary>
        /// The level lookup is deferred in a lambda, so it runs inside Run after the manifest and
        /// the player logic are set up.
        /// </summary>
        internal static void Run(int idx, System.Action play) =>
            Run(() => LevelManager.GetInstance().GetLevelFile(LevelManager.GetInstance().GetLevelSetup(idx).level_file), play);

        // The game scene with the level loaded through Match3Game, for a fresh player.
        internal static void Run(Func<SelbeRix.Config.PBLevelSetting> level, System.Action play)
        {
            Headless.Reset();
            Headless.dataPath = TestFolders.Assets;
            AppManifest.GetInstance().LoadInfo();
            _ = SelbeRix.BI.BIHelper.LogPath; // taken on first use: the run's device folder, not this temporary one
            // The game keeps its folders in statics taken from the first run: these are set here and put back.
            var saved = (Headless.persistentDataPath, AssetPathDefine.CachedBundlePath, AssetPathDefine.ArchivesPath, AssetPathDefine.DataPath, PlayerDataManager.PlayerProfileFilePath, PlayerDataManager.PlayerProfileABFilePath, PlayerDataManager.m_PlayerProfileCache);
            // A new Guid per run, so no profile, replay or bundle cache is read from an earlier
            // run's folder.
            var dir = Path.Combine(Path.GetTempPath(), "m3-" + Guid.NewGuid().ToString("N"));
            // The chained assignment points all three paths at the same created folder.
            Headless.persistentDataPath = AssetPathDefine.ArchivesPath = AssetPathDefine.DataPath = Directory.CreateDirectory(dir).FullName;
            PlayerDataManager.PlayerProfileFilePath = dir + "/profile";
            PlayerDataManager.PlayerProfileABFilePath = dir + "/profile.bak";
            // Clearing the cache makes the next profile read start from the new paths.
            PlayerDataManager.m_PlayerProfileCache = null;
            AssetPathDefine.CachedBundlePath = Path.Combine(dir, AssetPathDefine.BundleFolder);
            // Copies every bundle file under the temp folder, keeping its relative path. For
            // example, dataPath/StreamingAssets/<BundleFolder>/a/b becomes dir/<BundleFolder>/a/b,
            // which lies under CachedBundlePath. The Replace only matches if the file paths begin
            // with dataPath + "/StreamingAssets" exactly.
            var bundles = Path.Combine(Headless.dataPath, "StreamingAssets", AssetPathDefine.BundleFolder);
            foreach (var f in Directory.GetFiles(bundles, "*", SearchOption.AllDirectories))
            {
                var to = f.Replace(Headless.dataPath + "/StreamingAssets", dir);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            // The finally block also runs when an assert in play throws, so every later test
            // starts from restored statics.
            try
            {
                LogicSingleton<TaskManager>.GetInstance().InitLogic(); // before PlayerLogic, as LogicMain does
                LogicSingleton<PlayerLogic>.GetInstance().InitLogic();
                var data = Match3PlayData.GetInstance();
                data.GameState = Match3PlayData.PlayState.E_Game;
                data.ReplayData = null;
                data.BoostersProducts = new System.Collections.Generic.List<SelbeRix.Config.PBBoostersProduct>();
                // level() runs after ReplayData is nulled, so a level function that sets
                // ReplayData, as the replay test does, keeps its value.
                data.SetLevelData(level());
                new GameObject("Canvas0"); // the UI canvas the level's banners (PromptMessage) go under
                Host.Match3Scene.Build();
                bool loaded = false;
                // Load completion arrives only through this callback; the test waits up to 600
                // steps for it.
                Match3Game.LoadEnd = () => loaded = true;
                Assert.True(Headless.RunUntil(() => loaded, 600));
                play();
            }
            finally
            {
                // Dropped so a later run cannot fire this run's closure.
                Match3Game.LoadEnd = null;
                Headless.Reset();
                // Releasing the instance makes the next Run's InitLogic build a new player.
                LogicSingleton<PlayerLogic>.ReleaseInstance();
                (Headless.persistentDataPath, AssetPathDefine.CachedBundlePath, AssetPathDefine.ArchivesPath, AssetPathDefine.DataPath, PlayerDataManager.PlayerProfileFilePath, PlayerDataManager.PlayerProfileABFilePath, PlayerDataManager.m_PlayerProfileCache) = saved;
                Directory.Delete(dir, true);
            }
        }

        // Swaps while the board waits for input, until <steps> steps are used or the level ends; returns the steps used.
        internal static int Play(int steps)
        {
            var board = LevelController.Inst.Level.ChessBoard;
            var goal = LevelController.Inst.Level.LevelGoal;
            // Ready for a swap only when the game is waiting and the input machine waits for the
            // user.
            bool Waiting() => State == GameStateMachine.eStateType.Wait
                && FSMManager.Inst.InputStateMachine.GetCurrentStateType() == InputStateMachine.eStateType.WaitUserInput;
            // These checks rely on the enum ordering: each range covers the states from its first
            // member to its last.
            bool Ending() => (State >= GameStateMachine.eStateType.AddSteps && State <= GameStateMachine.eStateType.GameSuccess)
                || (State >= GameStateMachine.eStateType.EndingCheckGoals && State <= GameStateMachine.eStateType.EndingTriggerBonus);
            int left = goal.LeftSteps;
            // The loop stops in four cases: enough steps are used, 3 × steps drags have been tried
            // (a drag need not use a step), the board neither waits nor ends within 2000 steps, or
            // the level is ending. For example, with steps 5 and LeftSteps going from 20 to 15,
            // the difference reaches 5 and the loop ends.
            for (int tries = 0; left - goal.LeftSteps < steps && tries < 3 * steps && Headless.RunUntil(() => Waiting() || Ending(), 2000) && Waiting(); tries++)
            {
                var (from, to) = FindSwap(board);
                Drag(from, to);
                Headless.Step(2);
            }
            // Returns steps used, measured by the fall in LeftSteps rather than by the number of
            // drags.
            return left - goal.LeftSteps;
        }

        [Fact]
        public void LevelIsWonWhenTheGoalIsCollected()
        {
            SelbeRix.Config.PBMatch3Replay replay = null;
            int score = 0;
            Run(1, () =>
            {
                // Play asks for at most 20 steps; the level is expected to be won before all 20
                // are spent.
                int used = Play(20);
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.GameSuccess, 3000));
                var goal = LevelController.Inst.Level.LevelGoal;
                Assert.True(goal.IsAllCollected());
                // The steps left were turned into bonuses at the end.
                Assert.True(used < 20);
                Assert.Equal(0, goal.LeftSteps);
                score = LevelController.Inst.Level.Score.totalScore;
                // Leaving the scene writes the replay: the seed and each swap.
                UnityEngine.Object.Destroy(ReplayWriter.Inst.Binder.gameObject);
                Headless.Step();
                var file = Assert.Single(Directory.GetFiles(Path.Combine(AssetPathDefine.ArchivesPath, "replays")));
                Assert.EndsWith("_level_1_level_1", file);
                using (var stream = File.OpenRead(file))
                    replay = ProtoBuf.Serializer.Deserialize<SelbeRix.Config.PBMatch3Replay>(stream);
                Assert.Equal(1u, replay.seed);
                Assert.Contains(replay.records, r => r.record_type == SelbeRix.Config.EMatch3RecordType.MR_Swap);
            });
            // The score is kept outside the first run so the second run can compare against it.
            Assert.True(score > 0);
            // Played back with no input, the replay wins the level again with the same score.
            Run(() =>
            {
                Match3PlayData.GetInstance().ReplayData = replay;
                return LevelManager.GetInstance().GetLevelFile("level_1");
            }, () =>
            {
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.GameSuccess, 6000));
                Assert.Equal(score, LevelController.Inst.Level.Score.totalScore);
            });
        }

        [Fact]
        public void OutOfStepsOffersStepsForCoinsThenFails()
        {
            // Level 1's board with one step and a goal out of reach.
            Run(() =>
            {
                // The clone takes the edits, leaving the object GetLevelFile returned untouched.
                var level = ProtoBuf.Serializer.DeepClone(LevelManager.GetInstance().GetLevelFile("level_1"));
                level.level_goal.limit_steps = 1;
                level.level_goal.collections[0].number = 99;
                return level;
            }, () =>
            {
                Assert.Equal(1, Play(1));
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.AddSteps, 3000));
                // LevelContinue's buy button: 5 steps for 90 of the player's 500 coins.
                ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, true);
                Settle();
                Assert.Equal(5, LevelController.Inst.Level.LevelGoal.LeftSteps);
                // The coin balance was 500 before the purchase, and 500 − 90 = 410.
                Assert.Equal(410, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(SelbeRix.Config.ECurrencyXType.Currency_Coin));
                // The five bought steps are used up, which brings the offer back a second time.
                Assert.Equal(5, Play(5));
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.AddSteps, 3000));
                // Its close button: the level is lost.
                ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, false);
                Assert.True(Headless.RunUntil(() => State == GameStateMachine.eStateType.GameFail, 2000));
            });
        }

        [Fact]
        public void AChipsDisplayRunsItsActionsInTheOrderPushed()
        {
            Run(1, () =>
            {
                Settle();
                // Takes the display object of the first match chip at (0, 0).
                var chip = DisplayContent.Inst.GetChipObj(LevelController.Inst.Level.ChessBoard.GetCell(0, 0).FirstMatchChipNode.Value);
                var order = new System.Collections.Generic.List<int>();
                // The empty entry holds this queue until its wait ends; only then can the first
                // action run.
                var queue = chip.AccquireActionQueue(false, false);
                queue.PushEmpty(1);
                queue.PushAction(() => order.Add(1));
                // Another queue, ticking after it, pushes the next action in the frame its wait ends.
                chip.AccquireActionQueue(false, false).PushAction(1, (past, due) => queue.PushAction(() => order.Add(2)));
                Headless.Step(10);
                // Action 2 is pushed into the queue while action 1 is still waiting; this check
                // shows it still runs after action 1.
                Assert.Equal(new[] { 1, 2 }, order);
            });
        }

        /// <summary>
        /// Returns 0 for a cell that is missing or has no match chip. FindSwap never counts 0 as a
        /// colour.
        /// </summary>
        internal static uint Chip(ChessBoard board, int x, int y)
        {
            var c = board.GetCell(x, y);
            return c != null && c.HasMatchChip ? c.FirstMatchChipNode.Value.ChipId : 0;
        }

        // A swap of neighbours that lines up three of a colour, preferring the goal colour 1.
        internal static (Position, Position) FindSwap(ChessBoard board)
        {
            // Tries every pair of right or up neighbours on the 6×6 board. For each pair it swaps
            // a fresh copy of the grid and records the pair once for each line of three found
            // anywhere in that copy.
            var found = new System.Collections.Generic.List<(Position, Position, uint)>();
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 6; y++)
                    foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    {
                        // Skips neighbours that fall past index 5.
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
            // When no entry has colour 1, Find returns the default tuple, whose Item3 is 0. Lines
            // of colour 0 are never recorded, so 0 can only mean none was found, and the first
            // swap found is used instead.
            var best = found.Find(f => f.Item3 == 1);
            if (best.Item3 == 0) best = found[0];
            return (best.Item1, best.Item2);
        }

        // Press on one cell, move onto its neighbour, release: the mouse as GeneralInput reads it.
        internal static void Drag(Position from, Position to)
        {
            // Projects the cell's CellInput through the main camera; throws if the board has no
            // cell there.
            Vector3 Screen(Position p)
            {
                foreach (var input in UnityEngine.Object.FindObjectsOfType<CellInput>())
                    if (input.Pos.X == p.X && input.Pos.Y == p.Y) return Camera.main.WorldToScreenPoint(input.transform.position);
                throw new Exception("no cell at " + p.X + "," + p.Y);
            }
            // Press, move and release each get their own frame. When from and to are the same
            // cell, this is a tap on it.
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
