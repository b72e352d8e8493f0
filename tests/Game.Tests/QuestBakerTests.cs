using SelbeRix;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.QuestTests;

namespace Game.Tests
{
    // Milestone 1002 "Welcome the baker": quests 2005-2007 and their stories (TaskEvents/105-107, PersistentBehaviorTree), the
    // baker Rosa (character 103) and her tap tree 9103. On MapTest: the old shed 1005 at (16,10) and a small car at (16,11), which
    // status 7 turns into the bakery's preview; the weeds of status 3 beside them.
    public class QuestBakerTests
    {
        static PlayerTaskLogic Tasks => LogicSingleton<PlayerLogic>.GetInstance().TaskLogic;
        static CharacterBase Baker => CharacterManager.instance.GetCharacter(103);
        static string Bubble => GameObject.Find("Canvas/Canvas1/p_bubblePanel/Panel/Dialogue/Text")?.GetComponent<Text>().text;

        static void Town(System.Action<PBPlayerProfile> player)
        {
            TownTests.EnterTown(p => { p.account.user_id = "questplayer"; p.balance.star = 1; player?.Invoke(p); });
            TownMapTests.Panels();
            // The map in and the entry glide done: the stories' nav points are on it.
            Assert.True(Host.Program.Run(() => Host.Scenes.AtTown() && MapManager.instance.State == MapManager.eInitState.LoadFinished, 900));
            Headless.Step(60);
        }

        // The town with the milestone's quest begun and its star paid: its story starts.
        static void Quest(int id, int from, System.Action<PBPlayerProfile> player = null)
        {
            Town(player);
            Tasks.AvtiveTask(id, from);
            Assert.True(Tasks.OpenTaskSubMission(id));
        }

        // Rosa as a resident: she lives in the town from its start.
        static void Resident(PBPlayerProfile p)
        {
            var rosa = new PBCharacterData { character_id = 103 };
            rosa.contain_character.Add(new PBCharacterUnlockData { character_id = 103, unlock = true });
            p.character_datas.Add(rosa);
        }

        // Story 105's intro: four pages, three taps turn them, the last one's closes the intro.
        static void Pages()
        {
            Assert.True(Host.Program.Run(() => UIManager.instance.GetUI<UIBase>("UILoadingIntro")?.State == eUIState.Opened, 300));
            for (int page = 0; page < 4; page++)
            {
                TownMapTests.Finger(new Vector2(540, 960), new Vector2(540, 960));
                Headless.Step(40);
            }
        }

        static void TapRosa() { Vector2 at = TownMapTests.OnScreen(Baker.gameObject); TownMapTests.Finger(at, at, 1, Baker.gameObject); }

        // Story 105: the chapter's intro pages, a transition, Rosa led in from nav point 4 to 3 while 101 watches her, a turn to
        // the square, her greeting (which tips the next quest), a pause.
        [Fact]
        public void BakerStoryIntroducesRosa()
        {
            try
            {
                Quest(2005, 1002);
                Pages();
                Assert.True(Host.Program.Run(() => Text("Canvas/Canvas3/p_transitionPanel/tips") == "The next morning...", 120));
                Assert.True(Host.Program.Run(() => Baker != null && Baker.IsNavgation, 300));
                Assert.True(Host.Program.Run(() => Bubble == "Good morning! I'm Rosa, your baker.", 900));
                // Her walk ends on nav point 3's cell (13,9), or beside it when 101 stood there as her walk began (the nearest free cell).
                int at = TownMapTests.Grid.GetGridDataByPos(Baker.transform.position).elementID;
                Assert.True(System.Math.Abs(at % 27 - 13) <= 1 && System.Math.Abs(at / 27 - 9) <= 1);
                Assert.Equal(5, CameraController.instance.CameraSize, 1);
                // The camera brought to her walk's end (nav point 3): the scene in view.
                Assert.Equal((Vector2)NavigationPointManager.GetInstance().GetNavPoint(3).position, (Vector2)CameraController.camera.transform.position);
                const string tip = "Canvas/Canvas3/TaskTipUIPanel(Clone)/tips/TaskTipElement(Clone)";
                Assert.True(Host.Program.Run(() => GameObject.Find(tip) != null, 120));
                Assert.Equal("Clear the bakery's plot", Text(tip + "/desc"));
                Assert.True(Host.Program.Run(() => Record(2005).current_step.step_state == ETaskStepState.Step_ConfirmReward, 600));
                Assert.True(LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.HasActionIdData(105));
            }
            finally
            {
                Leave();
            }
        }

        // Story 106: Rosa's conversation, the camera to the lot, the small car driven off, the old shed 1005 taken down, the weeds
        // cleared and the grass trimmed (status 3), then the bakery's preview (status 7) with its tip over it.
        [Fact]
        public void PlotStoryClearsTheLotForTheBakerysPreview()
        {
            try
            {
                Quest(2006, 2005);
                Assert.True(Host.Program.Run(() => Text(Talk + "actors/actor0/box/words") == "That lot would be perfect for my bakery!", 300));
                Assert.Single(Object.FindObjectsOfType<CarAnimation>());
                Assert.Single(BuildingManager.instance.GetNormalBuilding(1005));
                TalkOn();
                Click(Talk + "options/option1");
                TalkOn();
                Assert.True(Host.Program.Run(() => Text("Canvas/Canvas1/p_previewTipsPanel/tips(Clone)/Text") == "Rosa's bakery: coming soon", 600));
                Assert.Empty(Object.FindObjectsOfType<CarAnimation>());
                Assert.Empty(BuildingManager.instance.GetNormalBuilding(1005));
                Assert.Empty(Object.FindObjectsOfType<Weed>());
                Assert.Single(Object.FindObjectsOfType<Preview>());
                // The tip follows the preview's point above it, at its screen point (the root canvas's CanvasScale gives the canvas's size).
                var tip = GameObject.Find("Canvas/Canvas1/p_previewTipsPanel/tips(Clone)").transform;
                var point = Object.FindObjectOfType<PreviewPoint>().transform;
                Assert.True(point.position.y > Object.FindObjectOfType<Preview>().transform.position.y);
                Assert.True(Host.Program.Run(() => Vector2.Distance(Camera.main.WorldToScreenPoint(point.position), tip.position) < 1, 2));
                Assert.True(Host.Program.Run(() => Record(2006).current_step.step_state == ETaskStepState.Step_ConfirmReward, 120));
                Application.Quit();
                Assert.Contains(PlayerDataManager.GetPlayerProfile().map_status, m => m.grid_idx == TownMapTests.I(16, 10) && m.status_id == "7" && m.step_idx == 1);
            }
            finally
            {
                Leave();
            }
        }

        // Rosa's conversation in story 106: the box found in the shed and her key come in, then the chest shows; a tap opens it
        // (the quest's boosters, then a map piece) and another closes it. Her question with options sends you off the stage until
        // you choose.
        [Fact]
        public void PlotConversationOpensTheChestAndAsksWithYouOffStage()
        {
            try
            {
                Quest(2006, 2005);
                Assert.True(Host.Program.Run(() => Shown(Talk + "next"), 300));
                void NextUntil(string path)
                {
                    for (int i = 0; i < 10 && !Shown(path); i++) { Click(Talk + "next"); Headless.Step(40); }
                    Assert.True(Shown(path));
                }
                NextUntil(Talk + "box");
                NextUntil(Talk + "key");
                NextUntil(Talk + "chest/closed");
                Assert.False(Shown(Talk + "box") || Shown(Talk + "key"));
                var chest = GameObject.Find(Talk + "chest");
                UnityEngine.EventSystems.PointerInput.Click(chest);
                Assert.True(Host.Program.Run(() => Text(Talk + "chest/panel/content/booster1/count") == "2", 90));
                Assert.Equal("1", Text(Talk + "chest/panel/content/booster2/count"));
                Assert.True(Host.Program.Run(() => Shown(Talk + "chest/map_piece"), 90));
                Headless.Step(70);
                UnityEngine.EventSystems.PointerInput.Click(chest);
                Assert.False(chest.activeSelf);

                var you = GameObject.Find(Talk + "actors/actor1/anim").transform;
                NextUntil(Talk + "options");
                Assert.Equal("Her old plans! Will you clear the lot?", Text(Talk + "actors/actor0/optionbox/words"));
                Assert.True(Host.Program.Run(() => you.localPosition.x == 1200, 30));
                Click(Talk + "options/option2");
                Assert.True(Host.Program.Run(() => you.localPosition.x == 0 && Text(Talk + "actors/actor0/box/words") == "Deal! A pie fresh from the oven.", 60));
            }
            finally
            {
                Leave();
            }
        }

        // Story 107 (Rosa's arrival story told before): the blueprint shown until closed, Rosa jumping and speaking of it, Rosa off
        // the map, then the shared ladybug tree: the ladybug flies over the town's view and leads to the next level's preview.
        [Fact]
        public void BlueprintStoryEndsWithTheLadybugLeadingToALevel()
        {
            try
            {
                Quest(2007, 2006, p => p.completed_actions.Add(105));
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/p_bluePrintPanel/close") != null, 300));
                Click("Canvas/Canvas2/p_bluePrintPanel/close");
                Assert.True(Host.Program.Run(() => Baker != null, 300));
                var animator = Baker.GetComponentInChildren<Animator>();
                Assert.True(Host.Program.Run(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"), 30));
                Assert.True(Host.Program.Run(() => Bubble == "My bakery, on paper at last!", 120));
                Assert.True(Host.Program.Run(() => Baker == null, 300));
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas0/Ladybug(Clone)") != null, 60));
                Assert.True(GameObject.Find("Canvas/Canvas0/GameView/MaskLayer").activeSelf);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas0/Ladybug(Clone)") == null, 120));
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelPreview/bg/BtnStart") != null, 300));
                Assert.True(Host.Program.Run(() => Record(2007).current_step.step_state == ETaskStepState.Step_ConfirmReward, 120));
            }
            finally
            {
                Leave();
            }
        }

        // Rosa living in town: a tap runs her tree 9103 (PersistentInteraction). She waves, thanks you only once her plot is clear
        // (quest 2006 done), then stays with you (NeverEnd) until the next tap ends the tree and runs it afresh.
        [Fact]
        public void TappingRosaRunsHerTreeUntilTheNextTap()
        {
            try
            {
                Town(Resident);
                Assert.True(Host.Program.Run(() => Baker != null && Baker.gameObject.activeInHierarchy, 300));
                var animator = Baker.GetComponentInChildren<Animator>();
                TapRosa();
                Assert.True(Host.Program.Run(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Hello"), 60));
                Headless.Step(120);
                Assert.True(Baker.UnderBT);
                Assert.False(Baker.IsBubble);
                Tasks.AvtiveTask(2006, 2005);
                Record(2006).task_state = ETaskXState.TS_Completed;
                TapRosa();
                Assert.True(Host.Program.Run(() => Bubble == "Thank you for clearing my plot!", 300));
                Headless.Step(120);
                Assert.True(Baker.UnderBT);
                Assert.Same(Baker, CharacterManager.instance.CurrentBTCharacter);
            }
            finally
            {
                Leave();
            }
        }

        // A quit in the middle of a story, then a start on the same device: the story goes on as its saved steps imply.
        [Fact]
        public void StoriesResumeAfterAQuit()
        {
            const string blueprint = "Canvas/Canvas2/p_bluePrintPanel/close";
            void Case(System.Action play) { try { play(); } finally { Leave(); } }
            bool Waves() => Host.Program.Run(() => Baker?.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hello") == true, 60);
            // Story 101 quit in the mayor's call: its phone rings again through the call and is hung up. Quit then at the
            // letter: it goes on there, the phone neither ringing nor up.
            Case(() =>
            {
                const string ringing = "Canvas/Canvas2/p_ringingPanel";
                StartFirstQuest();
                TalkOn();
                Click(Talk + "options/option1");
                TalkOn();
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas3/p_celebratePanel/bg/continue")?.GetComponent<Button>().interactable == true, 600));
                Click("Canvas/Canvas3/p_celebratePanel/bg/continue");
                Assert.True(Host.Program.Run(() => Shown(ringing + "/screen"), 300));
                Restart(Town);
                OpenTasks();
                Click(Row + "btn_start");
                Call();
                Restart(Town);
                OpenTasks();
                Click(Row + "btn_start");
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas2/p_offerPanel/envelope/open"), 300));
                Headless.Step(30);
                Assert.Null(GameObject.Find(ringing));
                Assert.Null(GameObject.Find(Talk));
            });
            // Rosa's tap tree 9103 runs on (NeverEnd) at the quit: a tap after the start plays it whole, her wave first.
            Case(() =>
            {
                Town(Resident);
                Assert.True(Host.Program.Run(() => Baker != null && Baker.gameObject.activeInHierarchy, 300));
                TapRosa();
                Assert.True(Waves());
                Headless.Step(120);
                Restart(Town);
                Assert.True(Host.Program.Run(() => Baker != null && Baker.gameObject.activeInHierarchy, 300));
                TapRosa();
                Assert.True(Waves());
            });
            // Story 105 quit while Rosa greets, her walk saved (she lives in town, as quest 2001's story leaves her): she greets
            // again and the story ends, she still in town.
            Case(() =>
            {
                const string hello = "Good morning! I'm Rosa, your baker.";
                Quest(2005, 1002, Resident);
                Pages();
                Assert.True(Host.Program.Run(() => Bubble == hello, 900));
                Restart(Town);
                Assert.True(Tasks.OpenTaskSubMission(2005));
                Assert.True(Host.Program.Run(() => Bubble == hello, 300));
                Assert.True(Host.Program.Run(() => Record(2005).current_step.step_state == ETaskStepState.Step_ConfirmReward, 300));
                Assert.NotNull(Baker);
            });
            // Story 107 quit while the ladybug flies (Rosa gone): its blueprint and Rosa's words again, then she leaves again.
            Case(() =>
            {
                Quest(2007, 2006, p => p.completed_actions.Add(105));
                Assert.True(Host.Program.Run(() => Shown(blueprint), 300));
                Click(blueprint);
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas0/Ladybug(Clone)"), 600));
                Restart(Town);
                Assert.True(Tasks.OpenTaskSubMission(2007));
                Assert.True(Host.Program.Run(() => Shown(blueprint), 300));
                Click(blueprint);
                Assert.True(Host.Program.Run(() => Bubble == "My bakery, on paper at last!", 300));
                Assert.True(Host.Program.Run(() => Baker == null, 300));
                Assert.True(Host.Program.Run(() => Record(2007).current_step.step_state == ETaskStepState.Step_ConfirmReward, 600));
            });
        }
    }
}
