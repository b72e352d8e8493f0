using System.Collections.Generic;
using System.Linq;
using TaskLogic;
using UnityEngine;
using Xunit;
using static Game.Tests.TownMapTests;

namespace Game.Tests
{
    // Character 101 (Character Graph): every 2 s on screen it walks to a nav point or plays an animation (50/50 of 101);
    // its animations are Dance, and Jump once tapped twice within 3 s; a tap runs its tree TaskEvents/9101.
    public class TownCharacterTests
    {
        [Fact]
        public void CharacterSpawnsAndIdlesByWeightedActionsWhileSeen()
        {
            Town(() =>
            {
                var who = CharacterManager.instance.GetCharacter(101);
                var navs = Enumerable.Range(1, 4).Select(i => (Vector2)NavigationPointManager.GetInstance().GetNavPoint(i).position).ToList();
                var animator = who.GetComponentInChildren<Animator>();
                Assert.True(who.IsRendering);
                int walks = 0, dances = 0;
                bool walking = false;
                Host.Program.Run(() =>
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dance")) dances++;
                    if (walking && !who.IsNavgation)
                    {
                        // Each walk ends on one of its nav points.
                        walks++;
                        Assert.Contains((Vector2)who.transform.position, navs);
                    }
                    walking = who.IsNavgation;
                    return false;
                }, 600);
                Assert.True(walks + dances > 0);
                // Out of the camera's view it stays put.
                Cam.MoveToPos(Grid[I(24, 3)].pivot);
                Host.Program.Run(() => !who.IsRendering && !who.IsNavgation, 300);
                Assert.False(who.IsRendering);
                var at = who.transform.position;
                Headless.Step(200);
                Assert.Equal(at, who.transform.position);
            });
        }

        [Fact]
        public void TappingTheCharacterRunsItsTreeUntilItsEnd()
        {
            Town(() =>
            {
                var who = CharacterManager.instance.GetCharacter(101);
                var animator = who.GetComponentInChildren<Animator>();
                Vector2 at = OnScreen(who.gameObject);
                Finger(at, at, 1, who.gameObject);
                // Its tap action is tree TaskEvents/9101 (jump, then wave); its end frees the character for idling again.
                Assert.True(Host.Program.Run(() => who.UnderBT, 60));
                Assert.Same(who, CharacterManager.instance.CurrentBTCharacter);
                var seen = new HashSet<string>();
                Assert.True(Host.Program.Run(() =>
                {
                    foreach (var a in new[] { "Jump", "Hello" }) if (animator.GetCurrentAnimatorStateInfo(0).IsName(a)) seen.Add(a);
                    return !who.UnderBT;
                }, 300));
                Assert.Equal(new[] { "Hello", "Jump" }, seen.OrderBy(a => a));
                Assert.Null(CharacterManager.instance.CurrentBTCharacter);
            });
        }

        static CameraController Cam => CameraController.instance;

        // Rules

        [Fact]
        public void IdleActionsArePickedByWeightUnderTheirConditions()
        {
            var node = Resources.Load<CharacterGraph>("Character Graph").nodes.OfType<CharacterNode>().Single(n => n.m_TmpCharId == 101);
            var mgr = new CharActionManager(node, null);
            List<string> Anims(int n) => Enumerable.Range(0, n).Select(_ => mgr.GetAnimation()).ToList();
            // Jump waits for two taps within 3 s.
            Assert.All(Anims(200), a => Assert.Equal("Dance", a));
            mgr._tapTimes.AddRange(new[] { 10f, 12f });
            Assert.InRange(Anims(2000).Count(a => a == "Jump"), 900, 1100);
            mgr._tapTimes.Add(16f);
            Assert.All(Anims(200), a => Assert.Equal("Dance", a));
            // Walk and animation share 100 of 101 equally; the last one does nothing.
            var acts = Enumerable.Range(0, 3030).Select(_ => mgr.GetAction(CharActionManager.GetActionType.Random)).ToList();
            Assert.InRange(acts.Count(a => a == ActionType.Navigation), 1350, 1650);
            Assert.InRange(acts.Count(a => a == ActionType.Animation), 1350, 1650);
            Assert.InRange(acts.Count(a => a == ActionType.Static), 5, 60);
            Headless.Reset();
        }
    }
}
