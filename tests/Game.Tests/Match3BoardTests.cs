using System.Linq;
using System.Text;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rules a level rests on, on 6x6 boards laid out in the editor's level format and played through Match3Game.
    public class Match3BoardTests
    {
        // Colours 1-4 with no line of three and no 2x2 square; rows are listed top (y = 5) first, 0 keeps the pattern, a
        // character stands for the chip id it is above '0' (5 purple, ; and < rockets, = bomb, > rainbow, ? kite, D box).
        internal static PBLevelSetting Board(params string[] rows)
        {
            var xml = new StringBuilder("<PBLevelSetting level_id=\"t\" level_num=\"1\" level_name=\"t\"><level_goal limit_steps=\"9\">"
                + "<collections chip_id=\"6\" number=\"1\" /></level_goal><seed_info fixed_seed=\"3\" />"
                + "<drop_table pattern_id=\"0\" pattern_type=\"CT_BirthPoint\"><chips chip_id=\"1\" weight=\"1\" /><chips chip_id=\"2\" weight=\"1\" />"
                + "<chips chip_id=\"3\" weight=\"1\" /><chips chip_id=\"4\" weight=\"1\" /></drop_table><chess_board width=\"6\" height=\"6\">");
            for (int y = 0; y < 6; y++)
                for (int x = 0; x < 6; x++)
                {
                    int c = rows[5 - y][x] - '0';
                    xml.Append($"<cells is_active=\"true\"><pos x=\"{x}\" y=\"{y}\" /><cell_layer chip_id=\"{(c > 0 ? c : (x + 2 * y) % 4 + 1)}\" />");
                    if (y == 5) xml.Append("<birth_point pattern_id=\"0\" pattern_type=\"CT_BirthPoint\" />");
                    xml.Append("<drop_point pattern_id=\"0\" pattern_type=\"CT_BirthPoint\" /></cells>");
                }
            return XmlConfigManager.GetXmlByStringText<PBLevelSetting>(xml.Append("</chess_board></PBLevelSetting>").ToString());
        }

        // Makes the one swap and waits for the board to settle; returns the bonus left where the chip was moved to.
        static EBonusType Swap(PBLevelSetting level, Position from, Position to) => Swap(level, from, to, new System.Collections.Generic.HashSet<(int, int)>());

        // The same, recording where chips were destroyed.
        internal static EBonusType Swap(PBLevelSetting level, Position from, Position to, System.Collections.Generic.HashSet<(int, int)> destroyed, System.Action check = null)
        {
            EBonusType bonus = EBonusType.Bonus_None;
            Match3PlayTests.Run(() => level, () =>
            {
                Match3PlayTests.Settle();
                var goal = LevelController.Inst.Level.LevelGoal;
                CellLogicDelegate.Inst.OnCellChipDestroy += (cell, chip, param, fromCell) => destroyed.Add((cell.Pos.X, cell.Pos.Y));
                Match3PlayTests.Drag(from, to);
                Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                Match3PlayTests.Settle();
                Assert.Equal(8, goal.LeftSteps);
                bonus = LevelController.Inst.Level.ChessBoard.GetCell(to).GetChipBonusType();
                check?.Invoke();
            });
            return bonus;
        }

        [Fact]
        public void MatchShapesMakeTheirBonus()
        {
            // Three in a row: cleared, no bonus.
            Assert.Equal(EBonusType.Bonus_None, Swap(Board("000000", "000000", "000000", "000000", "005000", "550000"), new Position(2, 1), new Position(2, 0)));
            // Four in a row: a rocket.
            Assert.Equal(EBonusType.Bonus_HRocket, Swap(Board("000000", "000000", "000000", "000000", "005000", "550500"), new Position(2, 1), new Position(2, 0)));
            // Five in a row: a rainbow.
            Assert.Equal(EBonusType.Bonus_Rainbow, Swap(Board("000000", "000000", "000000", "000000", "005000", "550550"), new Position(2, 1), new Position(2, 0)));
            // An L of five: a bomb.
            Assert.Equal(EBonusType.Bonus_Bomb, Swap(Board("000000", "000000", "005000", "005000", "550500", "000000"), new Position(3, 1), new Position(2, 1)));
            // A 2x2 square: a kite.
            Assert.Equal(EBonusType.Bonus_Kite, Swap(Board("000000", "000000", "000000", "000000", "550000", "505000"), new Position(2, 0), new Position(1, 0)));
        }

        [Fact]
        public void BonusesAndBonusPairsClearTheirLines()
        {
            // The lines but the swapped cells, which hold the bonuses themselves.
            var row = Enumerable.Range(0, 6).Select(x => (x, 3)).Where(c => c != (3, 3)).ToHashSet();
            var cross = Enumerable.Range(0, 6).SelectMany(i => new[] { (i, 2), (3, i) }).Where(c => c != (2, 2) && c != (3, 2)).ToHashSet();
            // A horizontal rocket swapped up fires along its new row.
            var destroyed = new System.Collections.Generic.HashSet<(int, int)>();
            Swap(Board("000000", "000000", "000000", "000;00", "000000", "000000"), new Position(3, 2), new Position(3, 3), destroyed);
            Assert.Superset(row, destroyed);
            // Two rockets swapped together fire a cross: its row and its column.
            destroyed.Clear();
            Swap(Board("000000", "000000", "000000", "00;<00", "000000", "000000"), new Position(2, 2), new Position(3, 2), destroyed);
            Assert.Superset(cross, destroyed);
            // Two rainbows swapped together clear the whole board.
            destroyed.Clear();
            Swap(Board("000000", "000000", "000000", "00>>00", "000000", "000000"), new Position(2, 2), new Position(3, 2), destroyed);
            Assert.Superset(Enumerable.Range(0, 36).Select(i => (i % 6, i / 6)).Where(c => c != (2, 2) && c != (3, 2)).ToHashSet(), destroyed);
            // A bomb swapped up blows the cells around it.
            destroyed.Clear();
            Swap(Board("000000", "000000", "000000", "000=00", "000000", "000000"), new Position(3, 2), new Position(3, 3), destroyed);
            Assert.Superset(Enumerable.Range(0, 9).Select(i => (2 + i % 3, 2 + i / 3)).Where(c => c != (3, 3)).ToHashSet(), destroyed);
            // A kite swapped up clears its cross and flies off to hit one more cell.
            destroyed.Clear();
            Swap(Board("000000", "000000", "000000", "000?00", "000000", "000000"), new Position(3, 2), new Position(3, 3), destroyed);
            Assert.Superset(new[] { (2, 3), (4, 3), (3, 4), (3, 2) }.ToHashSet(), destroyed);
            Assert.Contains(destroyed, c => System.Math.Abs(c.Item1 - 3) + System.Math.Abs(c.Item2 - 3) > 1);
            // A rainbow swapped with a colour takes every chip of that colour (2 at (3, 3)).
            destroyed.Clear();
            Swap(Board("000000", "000000", "000000", "000>00", "000000", "000000"), new Position(3, 2), new Position(3, 3), destroyed);
            Assert.Superset(Enumerable.Range(0, 36).Select(i => (i % 6, i / 6)).Where(c => (c.Item1 + 2 * c.Item2) % 4 + 1 == 2 && c != (3, 3)).ToHashSet(), destroyed);
        }

        [Fact]
        public void TheOtherBonusPairsClearTheirAreas()
        {
            System.Collections.Generic.HashSet<(int, int)> Pair(string pair)
            {
                var destroyed = new System.Collections.Generic.HashSet<(int, int)>();
                Swap(Board("000000", "000000", "000000", "00" + pair + "00", "000000", "000000"), new Position(2, 2), new Position(3, 2), destroyed);
                return destroyed;
            }
            var all = Enumerable.Range(0, 36).Select(i => (x: i % 6, y: i / 6)).Where(c => c.y != 2 || (c.x != 2 && c.x != 3)).ToList();
            // Rocket and bomb: three rows and three columns through (3, 2). Two bombs: the 7x7 around it.
            Assert.Superset(all.Where(c => c.y >= 1 && c.y <= 3 || c.x >= 2 && c.x <= 4).ToHashSet(), Pair(";="));
            Assert.Superset(all.ToHashSet(), Pair("=="));
            // A rainbow and a rocket, bomb or kite: every chip of one colour turns into that bonus and goes off.
            foreach (var pair in new[] { ">;", ">=", ">?" })
            {
                var destroyed = Pair(pair);
                Assert.Contains(Enumerable.Range(1, 4), colour => all.Where(c => (c.x + 2 * c.y) % 4 + 1 == colour).All(destroyed.Contains));
            }
            // Two kites: the cells around them, then kites fly off to farther cells.
            var kites = Pair("??");
            Assert.Superset(new[] { (3, 3), (4, 2), (3, 1), (2, 3), (2, 1) }.ToHashSet(), kites);
            Assert.Contains(kites, c => System.Math.Abs(c.Item1 - 3) + System.Math.Abs(c.Item2 - 2) > 2);
            // A kite with a rocket carries it off: a whole row or column elsewhere goes.
            var kiteRocket = Pair("?;");
            Assert.True(Enumerable.Range(0, 6).Any(k => k != 2 && Enumerable.Range(0, 6).All(x => kiteRocket.Contains((x, k))))
                || Enumerable.Range(0, 6).Any(k => k != 2 && k != 3 && Enumerable.Range(0, 6).All(y => kiteRocket.Contains((k, y)))));
            // A kite with a bomb carries it off: a bomb's blast, the cells two steps around where it lands.
            var kiteBomb = Pair("?=");
            Assert.Contains(all, t => all.Where(c => System.Math.Abs(c.x - t.x) + System.Math.Abs(c.y - t.y) <= 2).All(kiteBomb.Contains));
        }

        [Fact]
        public void HammerFromTheHudBreaksOneChipAndIsCharged()
        {
            Match3PlayTests.Run(() => Board("000000", "000000", "000000", "000000", "000000", "000000"), () =>
            {
                Match3PlayTests.Settle();
                var items = LogicSingleton<PlayerLogic>.GetInstance().ItemLogic;
                items.AddBooster((uint)eBoosterType.Hammer, 1);
                var destroyed = new System.Collections.Generic.List<(int, int)>();
                CellLogicDelegate.Inst.OnCellChipDestroy += (cell, chip, param, fromCell) => destroyed.Add((cell.Pos.X, cell.Pos.Y));
                Object.FindObjectOfType<SelbeRix.Match3.UI.GamePanel>().btnLightHammer.onClick.Invoke();
                Match3PlayTests.Drag(new Position(2, 2), new Position(2, 2));
                Assert.True(Headless.RunUntil(() => destroyed.Count > 0, 300));
                Assert.Equal((2, 2), destroyed[0]);
                Assert.Equal(0u, items.GetBoosterQuantity((uint)eBoosterType.Hammer));
            });
        }

        [Fact]
        public void ChipsFallIntoClearedCellsAndTheTopRefills()
        {
            Match3PlayTests.Run(() => Board("000000", "000000", "000000", "000000", "005000", "550000"), () =>
            {
                Match3PlayTests.Settle();
                var board = LevelController.Inst.Level.ChessBoard;
                // What will stand on the three: for column 2, the chip the swap lifts from the bottom.
                var above = Enumerable.Range(0, 3).Select(x => board.GetCell(x, x < 2 ? 1 : 0).GetToppestChip()).ToArray();
                var spawned = 0;
                CellLogicDelegate.Inst.OnCellChipSpawnFromBirthPoint += (cell, chip, move) => spawned++;
                Match3PlayTests.Drag(new Position(2, 1), new Position(2, 0));
                Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                Match3PlayTests.Settle();
                // The bottom row's three went; what stood on them came down one cell, the birth points filled the top.
                for (int x = 0; x < 3; x++)
                    Assert.Same(above[x], board.GetCell(x, 0).GetToppestChip());
                Assert.True(spawned >= 3);
                Assert.All(Enumerable.Range(0, 36), i => Assert.True(board.GetCell(i % 6, i / 6).HasMatchChip));
            });
        }

        [Fact]
        public void ChipsFallingIntoALineMatchAgainAndThePlayerIsPraised()
        {
            var destroyed = new System.Collections.Generic.HashSet<(int, int)>();
            // The purples at (1, 2) and (2, 2) come down beside the one at (3, 1).
            Swap(Board("000000", "000000", "000000", "055000", "005500", "550000"), new Position(2, 1), new Position(2, 0), destroyed,
                // A second match in the turn: PromptMessage's banner under the UI canvas.
                () => Assert.Equal("Good!", GameObject.Find("Canvas0").GetComponentsInChildren<UnityEngine.UI.Text>().Single().text));
            Assert.Superset(new[] { (1, 1), (2, 1), (3, 1) }.ToHashSet(), destroyed);
        }

        [Fact]
        public void ASwapThatMakesNoMatchGoesBackAndCostsNoStep()
        {
            Match3PlayTests.Run(() => Board("000000", "000000", "000000", "000000", "005000", "550000"), () =>
            {
                Match3PlayTests.Settle();
                var board = LevelController.Inst.Level.ChessBoard;
                var chips = (board.GetCell(4, 4).GetToppestChip(), board.GetCell(5, 4).GetToppestChip());
                bool failed = false;
                CellLogicDelegate.Inst.OnCellChipSwap += (c1, c2, success, begin, frames, blocked) => failed |= !success;
                Match3PlayTests.Drag(new Position(4, 4), new Position(5, 4));
                Assert.True(Headless.RunUntil(() => failed && FSMManager.Inst.InputStateMachine.GetCurrentStateType() == InputStateMachine.eStateType.WaitUserInput, 300));
                Assert.Equal(chips, (board.GetCell(4, 4).GetToppestChip(), board.GetCell(5, 4).GetToppestChip()));
                Assert.Equal(9, LevelController.Inst.Level.LevelGoal.LeftSteps);
            });
        }

        [Fact]
        public void FrontBoostersPutTheirBonusesOnTheBoardAndAddSteps()
        {
            Match3PlayTests.Run(() =>
            {
                // Brought from the level preview: rocket and bomb, rainbow, three more steps.
                Match3PlayData.GetInstance().BoostersProducts = new uint[] { 3, 4, 5 }.Select(id => BoostersConfigManager.Instance.GetProduct(id)).ToList();
                return Board("000000", "000000", "000000", "000000", "000000", "000000");
            }, () =>
            {
                // They land a moment after the board shows.
                Assert.True(Headless.RunUntil(() => LevelController.Inst.Level.LevelGoal.LeftSteps == 12, 2000));
                Match3PlayTests.Settle();
                var board = LevelController.Inst.Level.ChessBoard;
                var bonuses = Enumerable.Range(0, 36).Select(i => board.GetCell(i % 6, i / 6).GetChipBonusType()).Where(b => b != EBonusType.Bonus_None).OrderBy(b => b).ToArray();
                Assert.Equal(3, bonuses.Length);
                Assert.Equal(EBonusType.Bonus_Bomb, bonuses[0]);
                Assert.Contains(bonuses[1], new[] { EBonusType.Bonus_VRocket, EBonusType.Bonus_HRocket });
                Assert.Equal(EBonusType.Bonus_Rainbow, bonuses[2]);
            });
        }

        [Fact]
        public void AMatchBesideABoxBreaksItAndChipsFallThrough()
        {
            var destroyed = new System.Collections.Generic.HashSet<(int, int)>();
            Match3PlayTests.Run(() => Board("000000", "000000", "000000", "000000", "0D5000", "550000"), () =>
            {
                var board = LevelController.Inst.Level.ChessBoard;
                Assert.Equal(EChipType.CT_Block, board.GetCell(1, 1).GetToppestChip().ChipType);
                Assert.False(board.GetCell(1, 1).CouldBeSwapSource);
                Match3PlayTests.Settle();
                CellLogicDelegate.Inst.OnCellChipDestroy += (cell, chip, param, fromCell) => { if (chip.ChipType == EChipType.CT_Block) destroyed.Add((cell.Pos.X, cell.Pos.Y)); };
                Match3PlayTests.Drag(new Position(2, 1), new Position(2, 0));
                Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                Match3PlayTests.Settle();
                Assert.Equal(new[] { (1, 1) }, destroyed);
                Assert.True(board.GetCell(1, 1).HasMatchChip);
            });
        }

        [Fact]
        public void HeroPowerChargedByItsChipsSpawnsItsBonusOrBreaksItsBlocks()
        {
            // The best hero charges on three purples, which the one swap clears; then it makes a bomb, or breaks a box.
            foreach (var (made, board) in new[] { (13u, Board("000000", "000000", "000000", "000000", "005000", "550000")), (20u, Board("D00000", "000000", "000000", "000000", "005000", "550000")) })
            {
                board.hero = new PBLevelHero();
                board.hero.heroes.Add(new PBHero { best = true, skill = new PBHeroSkill { init_item = new PBItemChip { chip_id = 5, number = 3 }, create_item = new PBItemChip { chip_id = made, number = 1 } } });
                var destroyed = new System.Collections.Generic.HashSet<(int, int)>();
                Match3PlayTests.Run(() => board, () =>
                {
                    Match3PlayTests.Settle();
                    CellLogicDelegate.Inst.OnCellChipDestroy += (cell, chip, param, fromCell) => destroyed.Add((cell.Pos.X, cell.Pos.Y));
                    Match3PlayTests.Drag(new Position(2, 1), new Position(2, 0));
                    Assert.True(Headless.RunUntil(() => Match3PlayTests.State != GameStateMachine.eStateType.Wait, 100));
                    Match3PlayTests.Settle();
                    Assert.Equal(0, LevelController.Inst.Level.HeroPower.collectedCount);
                    Assert.Equal(made == 13u ? 1u : 0u, LevelController.Inst.Level.ChessBoard.GetChipCount(made));
                });
                Assert.Equal(made == 20u, destroyed.Contains((0, 5)));
            }
        }

        [Fact]
        public void ABoardWithNoMoveIsReshuffledIntoOneWithAMove()
        {
            // The pattern alone has no swap that makes a match.
            Match3PlayTests.Run(() => Board("000000", "000000", "000000", "000000", "000000", "000000"), () =>
            {
                var board = LevelController.Inst.Level.ChessBoard;
                var before = Enumerable.Range(0, 36).Select(i => Match3PlayTests.Chip(board, i % 6, i / 6)).OrderBy(c => c).ToArray();
                bool reshuffled = false;
                Assert.True(Headless.RunUntil(() => (reshuffled |= Match3PlayTests.State == GameStateMachine.eStateType.Reshuffle)
                    && Match3PlayTests.State == GameStateMachine.eStateType.Wait, 2000));
                // The same chips, moved so that a swap matches.
                Assert.Equal(before, Enumerable.Range(0, 36).Select(i => Match3PlayTests.Chip(board, i % 6, i / 6)).OrderBy(c => c));
                Match3PlayTests.FindSwap(board);
            });
        }
    }
}
