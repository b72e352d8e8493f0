using System.Collections.Generic;
using System.Linq;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // An obstacle of each kind the game's chips know (chips_definition), on Match3BoardTests' board whose one swap,
    // (2, 1) down to (2, 0), clears the bottom row's (0, 0) to (2, 0).
    public class Match3ObstacleTests
    {
        static PBLevelSetting Board() => Match3BoardTests.Board("000000", "000000", "000000", "000000", "005000", "550000");

        // Puts a layer of the chip on the cells; keep: false first takes the cells' own chips away.
        static PBLevelSetting Put(PBLevelSetting level, uint chip, int grade, bool keep, params (int x, int y)[] at)
        {
            foreach (var (x, y) in at)
            {
                var cell = level.chess_board.cells.First(c => c.pos.x == x && c.pos.y == y);
                if (!keep) cell.cell_layer.Clear();
                cell.cell_layer.Add(new PBCellLayer { chip_id = chip, block_grade = grade, group_info = new PBGroupInfo { group = 1, index = 0 } });
            }
            return level;
        }

        // Makes the swap, waits for the board to settle and checks it; returns the chips destroyed, by cell.
        static List<(int, int, EChipType)> Swap(PBLevelSetting level, System.Action<ChessBoard> check)
        {
            var destroyed = new List<(int, int, EChipType)>();
            Match3PlayTests.Run(() => level, () =>
            {
                Match3PlayTests.Settle();
                CellLogicDelegate.Inst.OnCellChipDestroy += (cell, chip, param, fromCell) => destroyed.Add((cell.Pos.X, cell.Pos.Y, chip.ChipType));
                Match3PlayTests.Drag(new Position(2, 1), new Position(2, 0));
                Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                Match3PlayTests.Settle();
                check(LevelController.Inst.Level.ChessBoard);
            });
            return destroyed;
        }

        [Fact]
        public void AMatchBreaksTheLayersUnderItsChipsAndFreesTheGnome()
        {
            // Jelly under (0, 0); leaves over a gnome under (1, 0).
            var level = Put(Put(Put(Board(), 30, 0, true, (0, 0)), 32, 0, true, (1, 0)), 33, 0, true, (1, 0));
            // Goals: two jellies (one is on the board) and the gnome.
            level.level_goal.collections[0].chip_id = 30;
            level.level_goal.collections[0].number = 2;
            level.level_goal.collections.Add(new PBCollection { chip_id = 33, number = 1 });
            var destroyed = Swap(level, board =>
            {
                Assert.Equal(0u, board.GetChipCount(EChipType.CT_Jelly) + board.GetChipCount(EChipType.CT_Gnomes));
                Assert.Equal((1u, 0u), (LevelController.Inst.Level.LevelGoal.LeftCollectCount(30), LevelController.Inst.Level.LevelGoal.LeftCollectCount(33)));
            });
            Assert.Contains((0, 0, EChipType.CT_Jelly), destroyed);
            Assert.Contains((1, 0, EChipType.CT_Leaves), destroyed);
            Assert.Contains((1, 0, EChipType.CT_Gnomes), destroyed);
        }

        [Fact]
        public void AMatchBesideTakesAGradeOffAMailboxAndA2x2Stove()
        {
            // A mailbox of grade 2 at (1, 1); a 2x2 stove of grade 1 from (3, 0) to (4, 1).
            var level = Put(Put(Board(), 35, 2, false, (1, 1)), 44, 1, false, (3, 0), (3, 1), (4, 0), (4, 1));
            level.chess_board.cells.ForEach(c => c.cell_layer.RemoveAll(l => l.chip_id == 44 && (c.pos.x != 3 || c.pos.y != 0)));
            Swap(level, board =>
            {
                Assert.Equal(1, board.GetCell(1, 1).GetChip(EChipType.CT_Mailbox).Grade);
                var stove = board.GetCell(3, 0).GetChip(EChipType.CT_Case2x2);
                Assert.Equal(0, stove.Grade);
                Assert.Same(stove, board.GetCell(4, 1).GetChip(EChipType.CT_Case2x2));
            });
        }
        [Fact]
        public void FoamBreaksBesideAMatchAndGrowsOnAStepThatMissesIt()
        {
            Assert.Contains((1, 1, EChipType.CT_Foam), Swap(Put(Board(), 31, 0, false, (1, 1)), board => { }));
            // Foam far from the match takes one colour chip beside it.
            Swap(Put(Board(), 31, 0, false, (5, 5)), board => Assert.Equal(2u, board.GetChipCount(EChipType.CT_Foam)));
        }

        [Fact]
        public void AHenhouseFilledByAMatchBesideLaysItsChips()
        {
            // A henhouse at (1, 1) whose pattern lays one box.
            var level = Put(Board(), 37, 0, false, (1, 1));
            level.chess_board.cells.First(c => c.pos.x == 1 && c.pos.y == 1).cell_layer[0].birth_pattern_id = 7;
            var group = new PBBirthPatternGroup { birth_type = EChipType.CT_Henhouse };
            group.birth_pattern.Add(new PBBirthPattern { pattern_id = 7, pattern_type = EChipType.CT_Henhouse });
            group.birth_pattern[0].chips.Add(new PBChipInfo { chip_id = 20 });
            level.pattern_group.Add(group);
            Swap(level, board =>
            {
                Assert.True(Headless.RunUntil(() => board.GetChipCount(EChipType.CT_Block) == 1, 300));
                Assert.Equal(0, board.GetCell(1, 1).GetChip(EChipType.CT_Henhouse).Grade);
            });
        }

        [Fact]
        public void AWallOverACellBreaksWhenAMatchClearsTheCell()
        {
            // A pipe wall of grade 1 over (0, 0).
            var level = Board();
            var layer = new PBCellLayer { chip_id = 28 };
            foreach (var g in new[] { 1, -1, -1, -1 }) layer.sides.Add(new PBLayerSide { grade = g });
            level.chess_board.cells.First(c => c.pos.x == 0 && c.pos.y == 0).cell_layer.Add(layer);
            Match3PlayTests.Run(() => level, () => Assert.True(LevelController.Inst.Level.ChessBoard.IsThereWallBetween(new Position(0, 0), new Position(0, 1))));
            Swap(level, board => Assert.False(board.IsThereWallBetween(new Position(0, 0), new Position(0, 1))));
        }

        [Fact]
        public void ACollectionChipIsCollectedWhereItLandsAndALadybugMatchesWithItsColour()
        {
            // A donut over (0, 0), the board's collection point.
            var level = Put(Board(), 45, 0, false, (0, 1));
            level.chess_board.cells.First(c => c.pos.x == 0 && c.pos.y == 0).collection_point = true;
            Assert.Contains((0, 0, EChipType.CT_Collection), Swap(level, board => { }));
            // Carpet under the point: the hammer stays barred there after the donut has gone.
            Swap(Put(level, 52, 0, true, (0, 0)), board => Assert.True(board.GetCell(0, 0).HasFlag(eCellFlag.BlockHammer)));
            // A purple ladybug matches with purples (the board's setup may move it along the row).
            Assert.Contains(Swap(Put(Board(), 36, 0, false, (0, 0)), board => { }), d => d.Item2 == 0 && d.Item3 == EChipType.CT_Recycle);
        }
        [Fact]
        public void AConveyorBeltMovesItsChipsOneCellAStep()
        {
            // A belt from (5, 3) up to (5, 5), its end joined to its start.
            var level = Board();
            for (int i = 0; i < 3; i++)
                level.chess_board.cells.First(c => c.pos.x == 5 && c.pos.y == 3 + i).cell_layer.Add(new PBCellLayer { chip_id = 40, group_info = new PBGroupInfo { group = 1, index = i } });
            uint[] before = null;
            Match3PlayTests.Run(() => level, () => before = Enumerable.Range(3, 3).Select(y => LevelController.Inst.Level.ChessBoard.GetCell(5, y).GetToppestChip().ChipId).ToArray());
            Swap(level, board => Assert.Equal(new[] { before[2], before[0], before[1] }, Enumerable.Range(3, 3).Select(y => board.GetCell(5, y).GetToppestChip().ChipId)));
        }

        [Fact]
        public void APortalPassesItsChipToTheTopOfAnotherColumn()
        {
            // A portal under (3, 0) leads to (0, 5), which has no birth point of its own.
            var level = Board();
            level.chess_board.cells.First(c => c.pos.x == 3 && c.pos.y == 0).teleporter = new PBCellPos { x = 0, y = 5 };
            level.chess_board.cells.First(c => c.pos.x == 0 && c.pos.y == 5).birth_point = null;
            ICellChip through = null;
            Match3PlayTests.Run(() => level, () =>
            {
                through = LevelController.Inst.Level.ChessBoard.GetCell(3, 0).GetToppestChip();
                Match3PlayTests.Settle();
                Match3PlayTests.Drag(new Position(2, 1), new Position(2, 0));
                Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                Match3PlayTests.Settle();
                Assert.Same(through, LevelController.Inst.Level.ChessBoard.GetCell(0, 5).GetToppestChip());
            });
        }

        [Fact]
        public void ASnailWhoseChipIsMatchedMovesAlongItsCarpetToItsEnd()
        {
            // A carpet from (0, 0) up to its end at (0, count - 1), the snail on its start: one step, or one step onto the end.
            PBLevelSetting Carpet(int count)
            {
                var level = Board();
                for (int i = 0; i < count; i++)
                    level.chess_board.cells.First(c => c.pos.x == 0 && c.pos.y == i).cell_layer.Add(new PBCellLayer { chip_id = 42, group_info = new PBGroupInfo { group = 1, index = i, count = count } });
                return Put(Put(level, 43, 0, true, (0, count - 1)), 41, 0, true, (0, 0));
            }
            Swap(Carpet(3), board => Assert.NotNull(board.GetCell(0, 1).GetChip(EChipType.CT_RedCarpet)));
            Assert.Contains((0, 1, EChipType.CT_RedCarpet), Swap(Carpet(2), board => Assert.Equal(0u, board.GetChipCount(EChipType.CT_RedCarpet))));
        }

        [Fact]
        public void APipeBrokenByTheHammerWatersTheFlowerbedAtItsEnd()
        {
            // A 1x2 flowerbed on (1, 1) and (1, 2); a pipe of grade 1 over (0, 1), its end at the bed's corner.
            var level = Put(Board(), 50, 0, false, (1, 1));
            level.chess_board.cells.First(c => c.pos.x == 1 && c.pos.y == 2).cell_layer.Clear();
            var pipe = new PBCellLayer { chip_id = 28 };
            foreach (var g in new[] { 1, -1, -1, -1 }) pipe.sides.Add(new PBLayerSide { grade = g });
            level.chess_board.cells.First(c => c.pos.x == 0 && c.pos.y == 1).cell_layer.Add(pipe);
            Match3PlayTests.Run(() => level, () =>
            {
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddBooster((uint)eBoosterType.Hammer, 1);
                Match3PlayTests.Settle();
                var board = LevelController.Inst.Level.ChessBoard;
                Assert.Same(board.GetCell(1, 1).GetChip(EChipType.CT_Case1x2), board.GetCell(1, 2).GetChip(EChipType.CT_Case1x2));
                Object.FindObjectOfType<SelbeRix.Match3.UI.GamePanel>().btnLightHammer.onClick.Invoke();
                Headless.Step(30);
                Match3PlayTests.Drag(new Position(0, 1), new Position(0, 1));
                Assert.True(Headless.RunUntil(() => board.GetChipCount(EChipType.CT_Case1x2) == 0, 600));
            });
        }

        [Theory]
        // A 1x2 flowerbed on the top row, with no cell above it; a 2x1 on the right column, with no cell to its right.
        [InlineData(50u, 1, 5)]
        [InlineData(51u, 5, 1)]
        public void AFlowerbedOnTheBoardsEdgeLoadsAndPlaysOnItsOneCell(uint bed, int x, int y)
        {
            Swap(Put(Board(), bed, 0, false, (x, y)), board => Assert.Empty(board.GetCell(x, y).GetToppestChip().AdditionalCells));
        }

        [Theory]
        // The 1x2 flowerbed on (1, 1) and (1, 2); pipes (by cell: x, y, then the grades of its top, right, bottom and left) on the top of (0, 1)
        // and the top, right and left of (0, 2): a loop with no source.
        [InlineData(2u, 0, 1, 1, -1, -1, -1, 0, 2, 1, 1, -1, 1)]
        // The same loop broken (grade 0), and broken pipes on the left of (0, 3) and (0, 4) up from its corner: a source, whose water fills the loop.
        [InlineData(2u, 0, 1, 0, -1, -1, -1, 0, 2, 0, 0, -1, 0, 0, 3, -1, -1, -1, 0, 0, 4, -1, -1, -1, 0)]
        // The loop, and broken pipes on the top and right of (2, 1) down to a source on the right of (2, 0): the match breaks the source, and
        // its water waters the bed beside the loop.
        [InlineData(0u, 0, 1, 1, -1, -1, -1, 0, 2, 1, 1, -1, 1, 2, 1, 0, 0, -1, -1, 2, 0, -1, 1, -1, -1)]
        // The loop broken, a broken pipe on the left of (0, 1) from its corner and a source on the top of (0, 0): the match breaks the source,
        // and its water runs round the loop once and stops.
        [InlineData(2u, 0, 0, 1, -1, -1, -1, 0, 1, 0, -1, -1, 0, 0, 2, 0, 0, -1, 0)]
        // The second loop filled, a broken pipe on the left of (0, 1) and (0, 0) and one on the top of (0, 0): the match hits that one, and
        // the walk back through the filled pipes goes round the loop once.
        [InlineData(2u, 0, 0, 1, -1, -1, 0, 0, 1, 0, -1, -1, 0, 0, 2, 0, 0, -1, 0, 0, 3, -1, -1, -1, 0, 0, 4, -1, -1, -1, 0)]
        public void AClosedLoopOfPipesBesideAFlowerbedLoadsAndPlays(uint beds, params int[] pipes)
        {
            var level = Put(Board(), 50, 0, false, (1, 1));
            level.chess_board.cells.First(c => c.pos.x == 1 && c.pos.y == 2).cell_layer.Clear();
            for (int i = 0; i < pipes.Length; i += 6)
            {
                var pipe = new PBCellLayer { chip_id = 28 };
                foreach (var g in pipes.Skip(i + 2).Take(4)) pipe.sides.Add(new PBLayerSide { grade = g });
                level.chess_board.cells.First(c => c.pos.x == pipes[i] && c.pos.y == pipes[i + 1]).cell_layer.Add(pipe);
            }
            Swap(level, board => Assert.Equal(beds, board.GetChipCount(EChipType.CT_Case1x2)));
        }

        [Theory]
        // Soil facing right at (3, 3); a vine of grade 1 on the top of (4, 3), on from the soil's corner.
        [InlineData(4, 3, 0, 4, 4)]
        // The same soil; a single vine up the left of (4, 4), across the soil's direction.
        [InlineData(4, 4, 3, 3, 4)]
        public void AVineBrokenByTheHammerWatersItsSoil(int x, int y, int side, int besideX, int besideY)
        {
            var level = Put(Board(), 34, 1, false, (3, 3));
            var vine = new PBCellLayer { chip_id = 65 };
            for (int i = 0; i < 4; i++) vine.sides.Add(new PBLayerSide { grade = i == side ? 1 : -1 });
            level.chess_board.cells.First(c => c.pos.x == x && c.pos.y == y).cell_layer.Add(vine);
            Match3PlayTests.Run(() => level, () =>
            {
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddBooster((uint)eBoosterType.Hammer, 1);
                Match3PlayTests.Settle();
                Object.FindObjectOfType<SelbeRix.Match3.UI.GamePanel>().btnLightHammer.onClick.Invoke();
                Headless.Step(30);
                Match3PlayTests.Drag(new Position(x, y), new Position(x, y));
                var board = LevelController.Inst.Level.ChessBoard;
                Assert.True(Headless.RunUntil(() => board.GetChipCount(EChipType.CT_Soil) == 0, 600));
                Assert.False(board.IsThereWallBetween(new Position(x, y), new Position(besideX, besideY)));
            });
        }

        [Fact]
        public void CarpetSpreadsToTheCellsMatchedWithIt()
        {
            // Carpet under (0, 0): the match of (0, 0) to (2, 0) lays it under all three.
            Swap(Put(Board(), 52, 0, true, (0, 0)), board => Assert.All(Enumerable.Range(0, 3), x => Assert.True(board.GetCell(x, 0).HasChipType(EChipType.CT_Carpet))));
        }

        [Fact]
        public void TheHeavyHammerFromTheHudBreaksAWholeStack()
        {
            // A mailbox of grade 2 at (1, 1), jelly under the chip at (3, 3).
            Match3PlayTests.Run(() => Put(Put(Board(), 35, 2, false, (1, 1)), 30, 0, true, (3, 3)), () =>
            {
                var items = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic;
                items.AddBooster((uint)eBoosterType.HeavyHammer, 2);
                var destroyed = new List<(int, int, EChipType)>();
                CellLogicDelegate.Inst.OnCellChipDestroy += (cell, chip, param, fromCell) => destroyed.Add((cell.Pos.X, cell.Pos.Y, chip.ChipType));
                foreach (var at in new[] { new Position(1, 1), new Position(3, 3) })
                {
                    Match3PlayTests.Settle();
                    Object.FindObjectOfType<SelbeRix.Match3.UI.GamePanel>().btnHeavyHammer.onClick.Invoke();
                    Headless.Step(30); // a player's tap after the board's mask has faded in (0.8 s), else the pick stays shown
                    Match3PlayTests.Drag(at, at);
                    Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                }
                Match3PlayTests.Settle();
                Assert.Equal(new[] { (1, 1, EChipType.CT_Mailbox), (3, 3, EChipType.CT_Color), (3, 3, EChipType.CT_Jelly) }, destroyed.Where(d => d.Item1 % 2 == 1 && d.Item2 % 2 == 1 && d.Item2 < 4));
                Assert.Equal(0u, items.GetBoosterQuantity((uint)eBoosterType.HeavyHammer));
            });
        }
    }
}
