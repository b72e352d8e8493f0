using System;
using System.IO;
using System.Linq;
using SelbeRix;
using SelbeRix.Config;
using SelbeRix.Match3;
using SelbeRix.Match3.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class EditorTests
    {
        // The editor from its start: a new level from the template, cells and birth points painted, checked, saved
        // as <name>_<id>.xml through the save dialog, opened from the list, saved again (.bak) and test-played.
        [Fact]
        public void NewLevelPaintedCheckedSavedOpenedAndTestPlayed()
        {
            var data = Enter(out var state);
            try
            {
                var mgr = EditorLevelDataMgr.GetInstance();
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/New"));
                Assert.Equal(3, mgr.CurrentLevel.level_goal.star_scores.Count);
                Assert.Equal(30u, mgr.GoalSetp);
                var goals = GameObject.Find("Canvas_Editor/TargetSetPanel/Scroll_View/Viewport/root").transform.Cast<Transform>().Where(t => t.name.EndsWith("(Clone)"));
                Assert.Equal("10", goals.Single().Find("number").GetComponent<UnityEngine.UI.Text>().text);
                // Save refuses a board without cells, with a tip.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Save"));
                Headless.Step(2);
                Assert.Equal("Can't find Cell!!!", GameObject.Find("Canvas_Editor/UITipPanel/Background/Text").GetComponent<UnityEngine.UI.Text>().text);
                PointerInput.Click(GameObject.Find("Canvas_Editor/UITipPanel/Background/close"));
                // Star scores through their panel: the third star at 60000.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOperationPanel/StarScores"));
                Headless.Step();
                var third = GameObject.Find("Canvas_Editor/UIScorePanel/bg/input_3").GetComponent<UnityEngine.UI.InputField>();
                Assert.Equal("50000", third.text);
                Type(third, "60000");
                Assert.Equal(60000u, mgr.CurrentLevel.level_goal.star_scores[2]);
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIScorePanel/bg/close_btn"));
                Headless.Step(30);
                // The goal through its panel: 12 reds.
                PointerInput.Click(goals.Single().gameObject);
                Headless.Step();
                Type(GameObject.Find("Canvas_Editor/CollectionSettingPanel/bg/InputField").GetComponent<UnityEngine.UI.InputField>(), "12");
                PointerInput.Click(GameObject.Find("Canvas_Editor/CollectionSettingPanel/bg/enter_btn"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/CollectionSettingPanel/bg/cancel_btn"));
                Assert.Equal(12u, mgr.ListCollections.Single(c => c.chip_id == 1).number);
                Assert.Equal("12", goals.Single().Find("number").GetComponent<UnityEngine.UI.Text>().text);

                // A click on the palette selects a brush; a press dragged along a row of the grid paints its cells.
                var grid = UnityEngine.Object.FindObjectOfType<EditorGridPanel>();
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorChipMenuPanel/Content/Cell"));
                Assert.Equal(EChipType.CT_Background, EditorBrush.Current.BrushType);
                Pan(grid);
                Assert.Empty(mgr.ListCells);
                for (int y = -3; y < 0; y++)
                    Paint(grid, (0, y), (1, y), (2, y), (3, y));
                Assert.Equal(12, mgr.ListCells.Count);
                Headless.Step(30);
                string err;
                bool runable;
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorChipMenuPanel/Content/BirthPoint"));
                Paint(grid, (0, -1), (1, -1), (2, -1), (3, -1));
                Assert.True(mgr.CheckLevelDataRunable(out err, out runable));
                // A colour chip placed on a cell.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorChipMenuPanel/Content/Red"));
                Paint(grid, (0, -2));
                Assert.Contains(mgr.GetBoardCell(0, -2).cell_layers, l => l.chip_id == 1);
                // A wall on the side of a cell nearest the click; gravity turned by clicks on the same cell.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorChipMenuPanel/Content/Wall"));
                Drag(grid, grid.GetGridRect(1, -2).position + Vector2.Scale(grid.ZoomedOriginGridSize, new Vector2(0.97f, 0.5f)));
                Assert.Equal(0, mgr.GetBoardCell(1, -2).cell_layers.Single(l => l.chip_id == 65).sides[(int)ECellwallDir.right].grade);
                // The placed wall became a goal too, one the check counts from the board.
                Assert.Equal(1u, mgr.ListCollections.Single(c => c.chip_id == 65).number);
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorChipMenuPanel/Content/Gravity"));
                Paint(grid, (2, -2));
                Paint(grid, (2, -2));
                Assert.Equal(ESide.Side_Right, mgr.GetBoardCell(2, -2).gravity_side);
                for (int i = 0; i < 3; i++) Paint(grid, (2, -2));
                Assert.Equal(ESide.Side_Bottom, mgr.GetBoardCell(2, -2).gravity_side);

                string dir = EditorLevelManager.GetInstance().GetFullPath("default") + "/";
                File.Delete(dir + "meadow_42.xml");
                File.Delete(dir + "meadow_42.xml.bak");
                // Save on a level without a name: the dialog takes name, id and folder.
                SaveDialog("Save", "meadow", "42");
                Assert.True(File.Exists(dir + "meadow_42.xml"));
                Assert.Equal(Path.GetFullPath(dir + "meadow_42.xml"), Path.GetFullPath(PlayerPrefs.GetString("LastLevelFile")));
                // Saved again under the same name: the question first, the file replaced on its yes.
                SaveDialog("SaveAs", "meadow", "42");
                Assert.False(File.Exists(dir + "meadow_42.xml.bak"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIMsgPanel/Background/ok"));
                Headless.Step(2);
                Assert.True(File.Exists(dir + "meadow_42.xml.bak"));
                // New on a painted board asks first.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/New"));
                Headless.Step();
                PointerInput.Click(GameObject.Find("Canvas_Editor/UINewLevelPanel/Background/enter"));
                Assert.Empty(mgr.ListCells);
                // Open: the list shows the library's folders; the last folder edited lists its files.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Open"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/UILoadLevel/Files/LevelFileItem(Clone)"));
                Assert.Equal("42", mgr.CurrentLevel.LevelId);
                Assert.Equal(12, mgr.ListCells.Count);
                Assert.Equal(EChipType.CT_BirthPoint, mgr.GetBoardCell(1, -1).birth_point.pattern_type);
                Assert.Equal(60000u, mgr.CurrentLevel.level_goal.star_scores[2]);
                Headless.Step(30);
                Assert.True(mgr.CheckLevelDataRunable(out err, out runable));
                // The panel's Save on a named level: checked, a thumbnail taken, written in place.
                File.Delete(dir + "meadow_42.xml.bak");
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Save"));
                Assert.True(Host.Program.Run(() => File.Exists(dir + "meadow_42.xml.bak"), 30));
                Assert.NotEmpty(mgr.thumbnail);

                // Test-play: the game scene loads this level; back in the editor the same level is open and counted.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Run"));
                Assert.True(Host.Program.Run(() => Host.Program.Reached == DisplayResolution.GameViewUtils.GameSceneName, 100));
                Assert.Equal(12, Match3PlayData.GetInstance().Data.chess_board.cells.Count);
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                Assert.True(Host.Program.Run(() => loaded, 600));
                Assert.Equal(12, LevelController.Inst.Level.ChessBoard.TotalCells.Length);
                // The board fills from the birth points and waits for the player's swap.
                Assert.True(Host.Program.Run(() => FSMManager.Inst.GameStateMachine.GetCurrentStateType() == GameStateMachine.eStateType.Wait, 600));
                Assert.All(LevelController.Inst.Level.ChessBoard.TotalCells, c => Assert.True(c.HasMatchChip));
                // Back through the level's pause screen: its exit returns to the editor in editor mode.
                BackFromPause();
                Assert.Equal("42", mgr.CurrentLevel.LevelId);
                Assert.Equal(12, mgr.ListCells.Count);
                Assert.True(mgr.CheckLevelDataRunable(out err, out runable));
                // The next run opens it again once the chips' prefabs have loaded.
                Reopen(data);
                Assert.Equal(12, UnityEngine.Object.FindObjectOfType<EditorGridChipPanel>().ECells.Count);

                // Spawn weights: a colour's weight typed in its row goes to the drop table, its share shown.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOperationPanel/Chances"));
                Headless.Step();
                var row = GameObject.Find("Canvas_Editor/UIChanceSetting/bg/Scroll_View/Viewport/Content/UIChanceSettingItem(Clone)").transform;
                Type(row.Find("chance").GetComponent<UnityEngine.UI.InputField>(), "500");
                Assert.Equal(500u, mgr.DefaultBirthPattern.chips[0].weight);
                Assert.Equal("50.00%", row.Find("percent").GetComponent<UnityEngine.UI.Text>().text);
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIChanceSetting/bg/close_btn"));
                // Heroes: the first one added takes the config's defaults and is the preferred one; the last is removed.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOperationPanel/Heroes"));
                Headless.Step();
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIHeroSettingPanel/heros/content/btns/add_btn"));
                var hero = mgr.CurrentLevel.level_heros.Single();
                Assert.True(hero.best && hero.hero_id == 2 && hero.skill.create_item.chip_id == 12);
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIHeroSettingPanel/heros/content/btns/del_btn"));
                Assert.Empty(mgr.CurrentLevel.level_heros);
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIHeroSettingPanel/setting_bg/close"));
                // Backgrounds: one picked from the config's list joins the level's.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOperationPanel/Backgrounds"));
                Headless.Step();
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIBackgroundPanel/all/Viewport/Content/forest"));
                Assert.Equal("forest", mgr.CurrentLevel.level_background.Single());
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Leave(data, state);
            }
        }

        // The palette's other brushes on the grid: a portal pair dragged from entry to exit, two conveyor belts
        // dragged cell by cell and a link dragged from one to the other, a cell copied with C held and pasted
        // with V held; saved, opened again from the list and test-played.
        [Fact]
        public void PaletteBrushesPaintPortalsBeltsLinksAndCopiedCells()
        {
            var data = Enter(out var state);
            string dir = EditorLevelManager.GetInstance().GetFullPath("default") + "/";
            try
            {
                var mgr = EditorLevelDataMgr.GetInstance();
                var grid = Board(4);
                Brush("Portal");
                Paint(grid, (0, -4), (1, -4), (2, -4));
                Assert.Equal((2, -4), (mgr.GetBoardCell(0, -4).teleporter.x, mgr.GetBoardCell(0, -4).teleporter.y));
                Brush("Belt");
                Paint(grid, (1, -2), (1, -3));
                Paint(grid, (2, -3), (2, -2));
                Assert.Equal(new[] { 0, 0, 1, 1 }, new[] { (1, -2), (1, -3), (2, -3), (2, -2) }.Select(c => mgr.GetBoardCell(c.Item1, c.Item2).cell_layers.Single(l => l.chip_id == 40).group_info.group));
                Brush("Link");
                Paint(grid, (1, -3), (2, -3));
                Assert.Equal((2, -3), (mgr.GetBoardCell(1, -3).BeltTranslatePos.x, mgr.GetBoardCell(1, -3).BeltTranslatePos.y));
                Brush("Box");
                Paint(grid, (0, -2));
                // The mailbox brush shows its door choice, which the painted mailbox takes.
                Brush("Mailbox");
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIMailBoxPanel/bg/door"));
                Paint(grid, (3, -2));
                Assert.True(mgr.GetBoardCell(3, -2).cell_layers.Single(l => l.chip_id == 35).havedoor);
                // Its "no", then the brush taken again: the choice opens as it was left.
                PointerInput.Click(GameObject.Find("Canvas_Editor/UIMailBoxPanel/bg/no"));
                Brush("Box");
                Brush("Mailbox");
                Headless.Step();
                Paint(grid, (3, -4));
                Assert.False(mgr.GetBoardCell(3, -4).cell_layers.Single(l => l.chip_id == 35).havedoor);
                // Copy: a click with C held takes the cell, one with V held puts it on another; a click with neither does nothing.
                Brush("Copy");
                Paint(grid, (3, -3));
                Assert.Empty(mgr.GetBoardCell(3, -3).cell_layers);
                foreach (var (key, cell) in new[] { (KeyCode.C, (0, -2)), (KeyCode.V, (3, -3)) })
                {
                    Input.Press(key);
                    Headless.Step();
                    Paint(grid, cell);
                    Input.Release(key);
                    Headless.Step();
                }
                Assert.Equal(20u, mgr.GetBoardCell(3, -3).cell_layers.Single().chip_id);
                Headless.Step(30);

                File.Delete(dir + "brushes_43.xml");
                SaveDialog("SaveAs", "brushes", "43");
                Assert.True(File.Exists(dir + "brushes_43.xml"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/New"));
                Headless.Step();
                PointerInput.Click(GameObject.Find("Canvas_Editor/UINewLevelPanel/Background/enter"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Open"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/UILoadLevel/Files").transform.Cast<Transform>()
                    .Single(t => t.GetComponentInChildren<UnityEngine.UI.Text>().text == "brushes_43").gameObject);
                Headless.Step(30);
                Assert.Equal((2, -4), (mgr.GetBoardCell(0, -4).teleporter.x, mgr.GetBoardCell(0, -4).teleporter.y));
                Assert.Equal((2, -3), (mgr.GetBoardCell(1, -3).BeltTranslatePos.x, mgr.GetBoardCell(1, -3).BeltTranslatePos.y));
                Assert.Equal(20u, mgr.GetBoardCell(3, -3).cell_layers.Single().chip_id);
                Assert.True(mgr.CheckLevelDataRunable(out var err, out var runable), err);

                // Test-played: the game's board has the portal and the belts' link.
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Run"));
                Assert.True(Host.Program.Run(() => loaded, 700));
                Assert.True(Host.Program.Run(() => FSMManager.Inst.GameStateMachine.GetCurrentStateType() == GameStateMachine.eStateType.Wait, 600));
                var board = LevelController.Inst.Level.ChessBoard;
                Assert.Single(board.TotalCells, c => c.Portal != null);
                Assert.Single(board.TotalCells, c => c.Data.BeltTranslatePos != null);
                BackFromPause();
                NewBoard();
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Leave(data, state);
                File.Delete(dir + "brushes_43.xml");
                File.Delete(dir + "brushes_43.xml.bak");
            }
        }

        // A soil with its vine, and a flowerbed with its run of pipes, each side clicked twice (grade 1, whole): the goals
        // they add are the ones the game collects. Test-played, three reds matched beside them break them, the water
        // reaches the soil (the flowerbed) and the level is won.
        [Fact]
        public void VineToSoilAndPipesToFlowerbedTestPlayedToTheirGoals()
        {
            var data = Enter(out var state);
            string dir = EditorLevelManager.GetInstance().GetFullPath("default") + "/";
            try
            {
                var mgr = EditorLevelDataMgr.GetInstance();
                foreach (var (end, wall, walls, goals) in new[] { ("Soil", "Wall", new[] { 2 }, new[] { 1u, 34u, 65u }), ("Flowerbed1x2", "Pipe", new[] { 1, 2 }, new[] { 1u, 50u }) })
                {
                    var grid = Board(3);
                    Brush(end);
                    Paint(grid, (3, -3));
                    Brush(wall);
                    foreach (var x in walls)
                        for (int i = 0; i < 2; i++)
                            Drag(grid, grid.GetGridRect(x, -3).position + Vector2.Scale(grid.ZoomedOriginGridSize, new Vector2(0.5f, 0.97f)));
                    Brush("Red");
                    Paint(grid, (0, -2), (1, -2));
                    Paint(grid, (2, -1));
                    Headless.Step(30);
                    Assert.Equal(goals, mgr.ListCollections.Select(c => c.chip_id).OrderBy(id => id));
                    mgr.ListCollections.Single(c => c.chip_id == 1).number = 3;
                    File.Delete(dir + wall + "_46.xml");
                    SaveDialog("Save", wall, "46");

                    bool loaded = false;
                    Match3Game.LoadEnd = () => loaded = true;
                    PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Run"));
                    Assert.True(Host.Program.Run(() => loaded, 700));
                    Match3PlayTests.Settle();
                    var board = LevelController.Inst.Level.ChessBoard;
                    Assert.All(walls, x => Assert.Equal(1, board.GetCell(x, 0).PipesUp.Grade));
                    Match3PlayTests.Drag(new Position(2, 2), new Position(2, 1));
                    Assert.True(Host.Program.Run(() => Match3PlayTests.State == GameStateMachine.eStateType.GameSuccess, 3000));
                    BackFromFinished();
                    File.Delete(dir + wall + "_46.xml");
                }
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Leave(data, state);
            }
        }

        // A level test-played and won from the editor leaves a replay; the replay panel lists it and its button plays it back.
        [Fact]
        public void ReplayOfATestPlayListedAndPlayedBack()
        {
            var data = Enter(out var state);
            string replays = AssetPathDefine.ArchivesPath + "/replays";
            string level = Level1;
            try
            {
                OpenLevel1();
                if (Directory.Exists(replays)) Directory.Delete(replays, true);
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Run"));
                Assert.True(Host.Program.Run(() => loaded, 700));
                Match3PlayTests.Play(20);
                Assert.True(Host.Program.Run(() => Match3PlayTests.State == GameStateMachine.eStateType.GameSuccess, 6000));
                int score = LevelController.Inst.Level.Score.totalScore;
                BackFromFinished();
                NewBoard();
                // A blank board: the replay opens its own level.
                Assert.Empty(EditorLevelDataMgr.GetInstance().ListCells);
                PlayBack(score);
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Leave(data, state);
                if (Directory.Exists(replays)) Directory.Delete(replays, true);
                File.Delete(level);
                File.Delete(level + ".bak");
            }
        }

        // A level won in the town leaves a replay that names the game's level; the editor's replay panel plays it back
        // on that level, brought into the library.
        [Fact]
        public void ReplayOfATownLevelPlayedBackInTheEditor()
        {
            string replays = AssetPathDefine.ArchivesPath + "/replays";
            string data = null;
            var state = Match3PlayData.GetInstance().GameState;
            try
            {
                if (Directory.Exists(replays)) Directory.Delete(replays, true);
                TownTests.EnterTown(p => { p.account.user_id = "replayer"; p.balance.heart = 3; });
                TownLevelTests.StartLevel();
                Match3PlayTests.Play(20);
                Assert.True(Host.Program.Run(() => Match3PlayTests.State == GameStateMachine.eStateType.GameSuccess, 6000));
                int score = LevelController.Inst.Level.Score.totalScore;
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn") != null, 3000));
                PointerInput.Click(GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn"));
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 1000));
                TownTests.LeaveTown();

                data = Enter(out state);
                PlayBack(score);
            }
            finally
            {
                Match3Game.LoadEnd = null;
                if (data != null) Leave(data, state);
                else TownTests.LeaveTown();
                if (Directory.Exists(replays)) Directory.Delete(replays, true);
                foreach (var f in Directory.GetFiles(EditorLevelManager.GetInstance().GetFullPath("default"), "level_1*")) File.Delete(f);
            }
        }

        // The cheats of a test-play: E shows their panel; a chip's button puts that chip on the selected cell, and the
        // panel's editor button ends the test-play.
        [Fact]
        public void CheatsPanelOfATestPlayPutsAChipOnTheSelectedCellAndGoesBack()
        {
            var data = Enter(out var state);
            try
            {
                OpenLevel1();
                bool loaded = false;
                Match3Game.LoadEnd = () => loaded = true;
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Run"));
                Assert.True(Host.Program.Run(() => loaded, 700));
                Match3PlayTests.Settle();
                Input.Press(KeyCode.E);
                Headless.Step();
                Input.Release(KeyCode.E);
                Headless.Step();
                var panel = GameObject.Find("UICheatsPanel(Clone)");
                Assert.Equal("default/level_1-level_1", panel.transform.Find("level").GetComponent<UnityEngine.UI.Text>().text);
                // A tap selects a cell; the bomb's button puts a bomb there.
                var board = LevelController.Inst.Level.ChessBoard;
                var pos = board.TotalCells.First(c => c.HasMatchChip).Pos;
                Match3PlayTests.Drag(pos, pos);
                Assert.Equal(pos, board.SelectedPos1);
                PointerInput.Click(panel.transform.Find("chips/Bomb").gameObject);
                Assert.Equal(13u, board.GetCell(pos).GetToppestChip().ChipId);
                Assert.Null(board.SelectedPos1);
                PointerInput.Click(panel.transform.Find("editor").gameObject);
                Assert.True(Host.Program.Run(() => EditorMainWindow.Inst != null, 100));
                Assert.False(panel.activeSelf);
                Headless.Step(30);
                Assert.Equal("level_1", EditorLevelDataMgr.GetInstance().CurrentLevel.LevelId);
                NewBoard();
            }
            finally
            {
                Match3Game.LoadEnd = null;
                Leave(data, state);
                File.Delete(Level1);
                File.Delete(Level1 + ".bak");
            }
        }

        // Obstacles edited on the board keep their goals and footprints: a soil's goal can't be typed below the soils
        // placed, a stove's cell cleared takes the whole stove, a belt dragged to a diagonal cell is not laid.
        [Fact]
        public void ObstacleGoalsTypedCellsClearedAndDiagonalDragsKeepTheBoardRight()
        {
            var data = Enter(out var state);
            try
            {
                var mgr = EditorLevelDataMgr.GetInstance();
                var grid = Board(4);
                Brush("Soil");
                Paint(grid, (3, -4));
                Headless.Step(30);
                Assert.Equal(1u, mgr.ListCollections.Single(c => c.chip_id == 34).number);
                PointerInput.Click(GameObject.Find("Canvas_Editor/TargetSetPanel/Scroll_View/Viewport/root").transform.Cast<Transform>().Single(t => t.name.StartsWith("soil")).gameObject);
                Headless.Step();
                Type(GameObject.Find("Canvas_Editor/CollectionSettingPanel/bg/InputField").GetComponent<UnityEngine.UI.InputField>(), "0");
                PointerInput.Click(GameObject.Find("Canvas_Editor/CollectionSettingPanel/bg/enter_btn"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/CollectionSettingPanel/bg/cancel_btn"));
                Assert.Equal(1u, mgr.ListCollections.Single(c => c.chip_id == 34).number);

                // The stove covers (1,-4) to (2,-3); its first cell removed by a right click, the others take a box.
                Brush("Stove");
                Paint(grid, (1, -4));
                Brush("Cell");
                Input.Press(KeyCode.Mouse1);
                Headless.Step();
                Paint(grid, (1, -4));
                Input.Release(KeyCode.Mouse1);
                Headless.Step(30);
                Assert.DoesNotContain(mgr.ListCollections, c => c.chip_id == 44 && c.number > 0);
                Brush("Box");
                Paint(grid, (2, -3));
                Assert.Contains(mgr.GetBoardCell(2, -3).cell_layers, l => l.chip_id == 20);

                Brush("Belt");
                Paint(grid, (0, -3), (1, -2));
                Headless.Step(30);
                Assert.DoesNotContain(mgr.GetBoardCell(1, -2).cell_layers, l => l.chip_id == 40);
            }
            finally
            {
                Leave(data, state);
            }
        }

        // The check before save and test-play, rule by rule: errors, warnings (runable false) and a pass with a note.
        [Fact]
        public void CheckRulesOfALevel()
        {
            var data = Enter(out var state);
            try
            {
                var mgr = EditorLevelDataMgr.GetInstance();
                NewBoard();
                Assert.Empty(mgr.ListCells);
                var res = EditorChipResourceMgr.GetInstance();
                PBChip cell = res.GetChipByID(0), birth = res.GetChipByID(90), box = res.GetChipByID(20);
                void Place(PBChip chip, params (int x, int y)[] at) { foreach (var p in at) mgr.Place(p.x, p.y, chip); Headless.Step(40); }
                void Check(bool ok, string err, bool error)
                {
                    Assert.Equal(ok, mgr.CheckLevelDataRunable(out var e, out var r));
                    Assert.StartsWith(err, e);
                    Assert.Equal(err == "", e == "");
                    Assert.Equal(error, r);
                }
                Check(false, "have one birthpoint at least", true);
                Place(cell, (0, -1), (1, -1), (2, -1));
                Place(birth, (0, -1));
                Check(false, "cell is very less", true);
                Place(cell, (3, -1), (0, -2), (1, -2), (2, -2), (3, -2), (0, -3), (1, -3), (2, -3), (3, -3));
                // Cells no birth point feeds: a note, the level still runs.
                UtilLayer.GetInstance().SetCellsFromBirthPoint(mgr.ListCells, mgr.DefaultBirthPattern, true);
                Check(true, "There are cells that will not be filled", false);
                Place(birth, (1, -1), (2, -1), (3, -1));
                UtilLayer.GetInstance().SetCellsFromBirthPoint(mgr.ListCells, mgr.DefaultBirthPattern, true);
                Check(true, "", false);

                // Errors: fewer than 3 colours to drop, no goal, no steps, a goal the board lacks, a camera short of the cells.
                foreach (var c in mgr.DefaultBirthPattern.chips.Skip(2)) c.weight = 0;
                Check(false, "Can not use less than 3 colors", true);
                foreach (var c in mgr.DefaultBirthPattern.chips) c.weight = 100;
                var goals = mgr.ListCollections.ToList();
                mgr.ListCollections.Clear();
                Check(false, "No goals", true);
                mgr.ListCollections.AddRange(goals);
                mgr.GoalSetp = 0;
                Check(false, "Minimum amount of moves", true);
                mgr.GoalSetp = 30;
                mgr.ListCollections.Add(new PBCollection { chip_id = 20, number = 1 });
                Check(false, "Set goals are not available", true);
                Place(box, (1, -3));
                Check(true, "", false);
                var camera = new PBCameraInfo { pos_min = new PBCellPos { x = 0, y = -3 }, pos_max = new PBCellPos { x = 2, y = -1 } };
                mgr.CurrentLevel.level_cameraData.Add(camera);
                Check(false, "Your camera can not cover all the cell", true);
                camera.pos_max.x = 3;
                Check(true, "", false);
                mgr.CurrentLevel.level_cameraData.Clear();

                // Warnings: every birth point under a block (the box, taken as one that stops moves), a board wider than the screen.
                var props = res.GetChipPropertiesById(20);
                props.block_move = true;
                try
                {
                    Place(box, (0, -1), (1, -1), (2, -1), (3, -1));
                    Check(false, "Missing free birth points", false);
                }
                finally { props.block_move = false; }
                Place(cell, Enumerable.Range(4, DisplayResolution.GameViewUtils.DisplayColumn).Select(x => (x, -2)).ToArray());
                mgr.AutoCaculatRange();
                Check(false, "Your Cells width/height is Over", false);
            }
            finally
            {
                Leave(data, state);
            }
        }

        // A first run installs the game; on the next start the editor is chosen on the start screen.
        static string Enter(out Match3PlayData.PlayState state)
        {
            Headless.Reset();
            var data = Path.Combine(Path.GetTempPath(), "edit-" + Guid.NewGuid().ToString("N"));
            state = Match3PlayData.GetInstance().GameState;
            Host.Program.Start(data, false);
            Assert.True(Host.Program.Run(() => Host.Program.Reached == "LaunchGame", 3000));
            Reopen(data);
            return data;
        }
        static void Reopen(string data)
        {
            Headless.Reset();
            // A start anew after the reset destroyed what the editor's once-a-run setups loaded: they run again.
            typeof(EditorMainWindow).GetField("s_setUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            Host.Program.Start(data, false);
            PointerInput.Click(GameObject.Find("Canvas/GameModeSelection/Editor"));
            Assert.True(Host.Program.Run(() => EditorMainWindow.Inst != null, 300));
            Headless.Step(30); // the last level edited opens again
        }

        static void Leave(string data, Match3PlayData.PlayState state)
        {
            Match3PlayData.GetInstance().GameState = state;
            Headless.Reset();
            LogicSingleton<PlayerLogic>.ReleaseInstance();
            // The expansion file's download tries count per process: the next start gets its own.
            typeof(DownloadOBB).GetField("s_retryTimes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
            Directory.Delete(data, true);
        }

        // Save (or SaveAs) through the save dialog: name and id typed, Ok.
        static void SaveDialog(string button, string name, string id)
        {
            PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/" + button));
            Assert.True(Host.Program.Run(() => UnityEngine.Object.FindObjectOfType<EditorUISaveLevel>() != null, 30));
            var dialog = UnityEngine.Object.FindObjectOfType<EditorUISaveLevel>();
            Type(dialog.InputField_Name, name);
            Type(dialog.InputField_Id, id);
            PointerInput.Click(dialog.transform.Find("Ok").gameObject);
            Headless.Step(2);
        }

        static void BackFromPause()
        {
            PointerInput.Click(GameObject.Find("Match3Game/GamePanel/btnSetting0"));
            Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelPause/back/exit_btn") != null, 100));
            PointerInput.Click(GameObject.Find("Canvas/Canvas2/LevelPause/back/exit_btn"));
            Assert.True(Host.Program.Run(() => EditorMainWindow.Inst != null, 100));
            Headless.Step(30);
        }

        // The replay panel lists the one replay; its button plays it back to the same score; LevelFinished's exit returns to the editor.
        static void PlayBack(int score)
        {
            PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOperationPanel/Replay"));
            Headless.Step();
            var record = GameObject.Find("Canvas_Editor/UIReplayPanel/bg/records/record1");
            Assert.EndsWith("_level_1_level_1", record.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.False(GameObject.Find("Canvas_Editor/UIReplayPanel/bg/records").transform.GetChild(1).gameObject.activeSelf);
            bool loaded = false;
            Match3Game.LoadEnd = () => loaded = true;
            PointerInput.Click(record);
            Assert.True(Host.Program.Run(() => loaded, 700));
            Assert.True(Host.Program.Run(() => Match3PlayTests.State == GameStateMachine.eStateType.GameSuccess, 6000));
            Assert.Equal(score, LevelController.Inst.Level.Score.totalScore);
            BackFromFinished();
            NewBoard();
        }

        static void BackFromFinished()
        {
            Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn") != null, 1500));
            PointerInput.Click(GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn"));
            Assert.True(Host.Program.Run(() => EditorMainWindow.Inst != null, 300));
            Headless.Step(30);
        }

        // New, with its question answered on a painted board: a blank board, where the next test's New asks nothing.
        static void NewBoard()
        {
            PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/New"));
            Headless.Step();
            var ask = GameObject.Find("Canvas_Editor/UINewLevelPanel/Background/enter");
            if (ask != null) PointerInput.Click(ask);
        }

        // Level 1 of the game in the editor's library, opened.
        static string Level1 => EditorLevelManager.GetInstance().GetFullPath("default") + "/level_1_level_1.xml";
        static void OpenLevel1()
        {
            File.Copy(Path.Combine(Headless.dataPath, "Resources/xml/level_1.xml"), Level1, true);
            EditorLevelDataMgr.GetInstance().LoadFileFromLocal(Level1);
            Headless.Step(30);
        }

        // The view opens far from the level's first cells: a Ctrl-drag on the grid pans them to its top-left.
        static void Brush(string name) => PointerInput.Click(GameObject.Find("Canvas_Editor/EditorChipMenuPanel/Content/" + name));

        // A new board of four columns and the given rows, painted under the panned view, its first row birth points.
        static EditorGridPanel Board(int rows)
        {
            NewBoard();
            var grid = UnityEngine.Object.FindObjectOfType<EditorGridPanel>();
            Pan(grid);
            Brush("Cell");
            for (int y = -rows; y < 0; y++)
                Paint(grid, (0, y), (1, y), (2, y), (3, y));
            Headless.Step(30);
            Brush("BirthPoint");
            Paint(grid, (0, -1), (1, -1), (2, -1), (3, -1));
            return grid;
        }

        static void Pan(EditorGridPanel grid)
        {
            var view = grid.ViewRect;
            Vector2 step = new Vector2(10, 10), pan = new Vector2(view.xMin + 16, view.yMax - 16) - grid.GetGridRect(0, 0).position;
            Input.Press(KeyCode.LeftControl);
            Headless.Step();
            Drag(grid, view.center, view.center + step, view.center + step + pan);
            Input.Release(KeyCode.LeftControl);
            Headless.Step();
        }

        // A mouse press on the grid at the first point, moved over the others a frame each, released.
        static void Drag(EditorGridPanel grid, params Vector2[] path)
        {
            Input.mousePosition = path[0];
            Input.Press(KeyCode.Mouse0);
            PointerInput.Down(grid.gameObject, path[0]);
            Headless.Step();
            foreach (var p in path.Skip(1))
            {
                Input.mousePosition = p;
                PointerInput.Drag(p);
                Headless.Step();
            }
            PointerInput.Up();
            Input.Release(KeyCode.Mouse0);
            Headless.Step();
        }
        static void Type(UnityEngine.UI.InputField field, string text)
        {
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
        }
        static void Paint(EditorGridPanel grid, params (int x, int y)[] cells) => Drag(grid, cells.Select(c => grid.GetGridRect(c.x, c.y).center).ToArray());
    }
}
