/*
 * Tests match-3 rule pieces in isolation: how a state machine picks its next state, seeded
 * weighted chip picks for birth points and pattern groups, and the swap hint on a running level.
 * The state tests build a machine over a small enum whose states are open only when listed in a
 * set. The chip tests feed BirthPointSetting a seeded MtRandom, so every run draws the same
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Match3RulesTests
    {
        enum S { A, B, C, D }

        /// <summary>
        /// Test state whose CanEnter just reports Open, so each test decides which states are
        /// reachable.
        /// </summary>
        class St : IState<S>
        {
            public S StateType { get; set; }
            public bool Open;
            public bool CanEnter() => Open;
            public void Enter() { }
            public void Exit() { }
            public void Update() { }
        }

        /// <summary>
        /// Adds the entered-once flag; only state B is built with this type.
        /// </summary>
        class OnceSt : St, ICheckEnterOnceState { public bool Entered { get; set; } }

        class Machine : StateMachine<S>
        {
            public HashSet<S> Open = new HashSet<S>();
            /// <summary>
            /// Passes null as the first argument, turns each tuple into a FromState to ToState
            /// relation, and starts at A.
            /// </summary>
            public Machine(params (S, S)[] edges) : base(null, System.Array.ConvertAll(edges, e => new StateRelation<S> { FromState = e.Item1, ToState = e.Item2 }), S.A) { }
            protected override IState<S> NewState(S t) => t == S.B ? new OnceSt { StateType = t, Open = Open.Contains(t) } : new St { StateType = t, Open = Open.Contains(t) };
        }

        [Fact]
        public void EnterNextStateTakesFirstEnterableRelationAndSkipsEnteredOnceState()
        {
            // Relation order matters here: A to D comes first but D stays closed, so the machine
            // must pass over it.
            var m = new Machine((S.A, S.D), (S.A, S.B), (S.A, S.C), (S.C, S.A));
            m.Open.UnionWith(new[] { S.A, S.B, S.C });
            m.Start();
            m.EnterNextState();
            Assert.Equal(S.B, m.GetCurrentStateType());
            // Back at A, B has already been entered once and must be skipped, which leaves C as
            // the first enterable target.
            m.Enter(S.A);
            m.EnterNextState();
            Assert.Equal(S.C, m.GetCurrentStateType());
        }

        static BirthPointSetting Setting(List<PBBirthPattern> drops, List<PBBirthPatternGroup> groups, uint seed)
        {
            var rng = new MtRandom(seed);
            var s = new BirthPointSetting();
            // Each pick draws through the seeded generator, so a given seed repeats the same
            // picks.
            s.Init(drops, groups, max => rng.nextInt(max));
            return s;
        }

        static PBBirthPattern Pattern(uint id, EChipType type, params (uint chip, uint weight)[] chips)
        {
            var p = new PBBirthPattern { pattern_id = id, pattern_type = type };
            foreach (var (chip, weight) in chips)
                p.chips.Add(new PBChipInfo { chip_id = chip, weight = weight });
            return p;
        }

        [Fact]
        public void WeightedPickNeverDrawsZeroWeightAndFollowsWeights()
        {
            // Weights 0, 30 and 10 give chip 2 three quarters of the draws: about 3000 of 4000,
            // checked within ten percent.
            var s = Setting(new List<PBBirthPattern> { Pattern(0, EChipType.CT_BirthPoint, (1, 0), (2, 30), (3, 10)) }, null, 5);
            var n = new Dictionary<uint, int> { [1] = 0, [2] = 0, [3] = 0 };
            for (int i = 0; i < 4000; i++)
                n[s.RandAnElement().id]++;
            Assert.Equal(0, n[1]);
            Assert.InRange(n[2], 2700, 3300);
        }

        [Fact]
        public void GroupPickStaysInPatternAndAvoidsOtherPatternsChip()
        {
            var g = new PBBirthPatternGroup { birth_type = EChipType.CT_InitGroup };
            // Both patterns hold chips 5 and 6, each with zero weight.
            g.birth_pattern.Add(Pattern(1, EChipType.CT_InitGroup, (5, 0), (6, 0)));
            g.birth_pattern.Add(Pattern(2, EChipType.CT_InitGroup, (5, 0), (6, 0)));
            for (uint seed = 1; seed <= 20; seed++)
            {
                var s = Setting(null, new List<PBBirthPatternGroup> { g }, seed);
                uint a = s.RandAnGroupElement(1).id, b = s.RandAnGroupElement(2).id;
                Assert.Contains(a, new uint[] { 5, 6 });
                // Since 5 + 6 = 11, pattern 2 must take whichever chip pattern 1 did not.
                Assert.Equal(11u, a + b);
                // Asking pattern 1 again with false must return the same chip.
                Assert.Equal(a, s.RandAnGroupElement(1, false).id);
            }
        }

        [Fact]
        public void SwapTipsFindsASwapThatMakesAMatch()
        {
            Match3PlayTests.Run(1, () =>
            {
                var tips = LevelController.Inst.SwapTips;
                tips.Enable = true;
                tips.ClearCandidateCells();
                SwapResult r = tips.GetSwapTipsResult(2);
                Assert.NotNull(r);
                // A Manhattan distance of 1 means the two swapped cells are neighbours.
                Assert.Equal(1, Math.Abs(r.OriginCell.Pos.X - r.SwapTargetCell.Pos.X) + Math.Abs(r.OriginCell.Pos.Y - r.SwapTargetCell.Pos.Y));
                Assert.True(r.RotCells.Count >= 2);
                // Cells in the resulting match share the origin's colour, and the origin itself is
                // not among them.
                Assert.All(r.RotCells, c => Assert.Equal(r.OriginCell.GetColor(), c.GetColor()));
                Assert.DoesNotContain(r.OriginCell, r.RotCells);
            });
        }
    }
}
