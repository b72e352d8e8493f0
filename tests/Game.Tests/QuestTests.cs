using System.Linq;
using SelbeRix;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class QuestTests
    {
        internal const string Panel = "Canvas/Canvas2/p_taskPanel(Clone)/Panel/";
        internal const string Row = Panel + "panel_Task/Scroll/Content/TaskElement(Clone)/content/";

        internal static void Click(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
        internal static string Text(string path) => GameObject.Find(path)?.GetComponent<Text>().text;

        internal const string Talk = "Canvas/Canvas3/p_conversationPanel(Clone)/";

        internal static bool Shown(string path) => GameObject.Find(path) != null;

        // Clicks through the conversation's lines until its options show or it ends.
        internal static void TalkOn()
        {
            for (int i = 0; i < 20 && Shown(Talk + "next") && !Shown(Talk + "options"); i++)
            {
                Click(Talk + "next");
                Host.Program.Run(() => !Shown(Talk + "next") || Shown(Talk + "options"), 40);
            }
        }

        // A stroke across the permit's signature pad.
        internal static void SignPermit()
        {
            var pad = GameObject.Find("Canvas/Canvas2/p_permitPanel/sign/scroll/content/pad");
            Headless.Step();
            Vector2 at = GameObject.Find("GuiCamera").GetComponent<Camera>().WorldToScreenPoint(pad.transform.position);
            UnityEngine.EventSystems.PointerInput.DragAcross(pad, at - new Vector2(10, 5), at + new Vector2(10, 5));
        }

        internal static PBTaskRecord Record(int id) => LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.GetTaskRecord(id);

        // The town with a new player's quests: milestone 1000 begun, its first quest 2001 waiting for a star.
        internal static void Town(int stars = 1)
        {
            TownTests.EnterTown(p => { p.account.user_id = "questplayer"; p.balance.star = stars; });
            Assert.True(Host.Program.Run(Host.Scenes.AtTown, 600));
        }

        // Also forgets the panels UIPanelManager keeps (the town's objects are gone).
        internal static void Leave()
        {
            TownTests.LeaveTown();
            LogicSingleton<UIPanelManager>.ReleaseInstance();
            if (System.IO.Directory.Exists(AssetPathDefine.ArchivesPath + "/task")) System.IO.Directory.Delete(AssetPathDefine.ArchivesPath + "/task", true);
        }

        internal static void OpenTasks()
        {
            Click("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_task");
            Assert.True(Host.Program.Run(() => GameObject.Find(Row + "desc") != null, 300));
        }

        // Starts quest 2001's step: its star is paid and its story (TaskEvents/101) starts with the mayor's conversation.
        internal static void StartFirstQuest()
        {
            Town();
            OpenTasks();
            Click(Row + "btn_start");
            Assert.True(Host.Program.Run(() => Shown(Talk + "next"), 300));
        }

        // The rest of story 101: the option "I'll help!", the camera to nav point 1, the celebration, to the tree's end.
        internal static void FinishFirstStory()
        {
            TalkOn();
            Click(Talk + "options/option1");
            Assert.True(Host.Program.Run(() => Text(Talk + "actors/actor1/box/words") == "Wonderful! Let's start right away.", 100));
            TalkOn();
            Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas3/p_celebratePanel/bg/continue")?.GetComponent<Button>().interactable == true, 600));
            Assert.Equal((Vector2)NavigationPointManager.GetInstance().GetNavPoint(1).position, (Vector2)CameraController.camera.transform.position);
            Assert.Equal("Thank you! The square shines again.", Text("Canvas/Canvas3/p_celebratePanel/bg/words"));
            Click("Canvas/Canvas3/p_celebratePanel/bg/continue");
            CallLetterPopupFocus();
        }

        // The mayor's call: the phone rings through it and is hung up when the baker's letter comes.
        internal static void Call()
        {
            Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas2/p_ringingPanel/screen")
                && Text(Talk + "actors/actor0/box/words") == "Hello? A baker wrote to us: she wants to live here!", 300));
            TalkOn();
            Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas2/p_offerPanel/envelope/open") && !Shown("Canvas/Canvas2/p_ringingPanel"), 300));
        }

        // Story 101's end: the mayor's call, the baker's letter is opened, stamped and closed, a popup shows the new resident,
        // the community panel closes the tree.
        internal static void CallLetterPopupFocus()
        {
            const string o = "Canvas/Canvas2/p_offerPanel/";
            Call();
            foreach (var b in new[] { "envelope/open", "content/start_stamp", "content/close_envelope", "thanks/close" })
            {
                Assert.True(Host.Program.Run(() => Shown(o + b), 120));
                Click(o + b);
            }
            Assert.True(Host.Program.Run(() => Text("Canvas/Canvas2/p_popupPanel/panel/tips") == "A new resident", 300));
            Click("Canvas/Canvas2/p_popupPanel/panel/close");
            Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas2/p_focusPanel/bg/close"), 300));
            Click("Canvas/Canvas2/p_focusPanel/bg/close");
            Assert.True(Host.Program.Run(() => Record(2001).current_step.step_state == ETaskStepState.Step_ConfirmReward, 300));
        }

        // Quits (the running stories saved) and starts again on the same device with the profile the quit kept.
        internal static void Restart(System.Action<System.Action<PBPlayerProfile>> town)
        {
            Application.Quit();
            var saved = ProtoBuf.Serializer.DeepClone(PlayerDataManager.GetPlayerProfile());
            TownTests.LeaveTown();
            town(p => { foreach (var f in typeof(PBPlayerProfile).GetFields()) f.SetValue(p, f.GetValue(saved)); });
        }

        // Paying the quest's star starts its story tree, which runs its tasks to the end.
        [Fact]
        public void PayingAStepsStarsRunsItsStoryToTheEnd()
        {
            try
            {
                StartFirstQuest();
                // Its start again while it runs (the step's E_Task_StartAction once more) starts no second story.
                SelbeRix.Common.MonoBehaviourSingleton<IxneLix.MetaGame.TaskEventManager>.instance.StartAction(2001, 101);
                Headless.Step(5);
                Assert.Single(Object.FindObjectsOfType<BehaviorDesigner.Runtime.BehaviorTree>(), b => b.GetVariable("actionId")?.GetValue() is 101);
                SelbeRix.ResourcePreloadManager.instance.PreloadOnGameInitialize();
                Assert.Equal(0, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task));
                Assert.Equal(ETaskStepState.Step_WaitSubTask, Record(2001).current_step.step_state);
                Assert.True(Host.Program.Run(() => !Shown(Panel), 60));
                Assert.Equal("Mayor", Text(Talk + "actors/actor1/box/name"));
                FinishFirstStory();
                Assert.False(Shown("Canvas/Canvas3/p_celebratePanel"));
                // The story's last step frees the camera the task panel locked.
                Assert.False(CameraController.IsLock);
                // The letter's resident is new: the town hall's tip shows until the resident list has shown her.
                Assert.True(LuaFramework.PlayerDataProxy.JudgeCharacterState(103) && Shown("Canvas/Canvas1/p_townHallPanel/tips"));
                // It stands at the screen point of the town hall's TipPos, above the building.
                var hall = Object.FindObjectOfType<TownHall>().element.transform;
                Assert.True(hall.Find("TipPos").position.y > hall.position.y);
                Assert.True(Host.Program.Run(() => Vector2.Distance(Camera.main.WorldToScreenPoint(hall.Find("TipPos").position),
                    GameObject.Find("Canvas/Canvas1/p_townHallPanel/tips").transform.position) < 1, 2));
            }
            finally
            {
                Leave();
            }
        }

        // Back on the panel the finished step's button confirms it: quest 2001 completes, its progress completes the milestone's
        // first step (100 coins, shown by UIMilestoneComplete), and quest 2002 begins and is listed.
        [Fact]
        public void QuestCompletesPaysAndActivatesTheNext()
        {
            try
            {
                StartFirstQuest();
                FinishFirstStory();
                OpenTasks();
                Assert.True(Host.Program.Run(() => Shown(Row + "btn_finish"), 60));
                int coins = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                Click(Row + "btn_finish");
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas3/UIMilestoneComplete/reward"), 300));
                Assert.Equal("100", Text("Canvas/Canvas3/UIMilestoneComplete/reward/count"));
                Assert.Equal(ETaskXState.TS_Completed, Record(2001).task_state);
                Assert.Equal(1, Record(1000).done_step);
                Assert.Equal(coins + 100, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal(ETaskXState.TS_Began, Record(2002).task_state);

                SuperScrollView.ClickEventListener.Get(GameObject.Find("Canvas/Canvas3/UIMilestoneComplete/tap")).OnPointerClick(null);
                Assert.True(Host.Program.Run(() => Text(Row + "desc") == "Sign for the square", 300));
            }
            finally
            {
                Leave();
            }
        }

        // Quitting while the celebration shows saves the story's finished steps; on the next start the step's star (refunded on
        // load) is paid again and the story resumes at the celebration, past the conversation and the camera move.
        [Fact]
        public void QuitMidStoryAndResumeAfterTheStepsDone()
        {
            try
            {
                StartFirstQuest();
                TalkOn();
                Click(Talk + "options/option1");
                TalkOn();
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas3/p_celebratePanel"), 600));
                Application.Quit();
                var saved = ProtoBuf.Serializer.DeepClone(PlayerDataManager.GetPlayerProfile());
                Assert.True(System.IO.File.Exists(AssetPathDefine.ArchivesPath + "/task/101"));
                TownTests.LeaveTown();
                LogicSingleton<UIPanelManager>.ReleaseInstance();

                TownTests.EnterTown(p => { p.account = saved.account; p.flag = saved.flag; p.task_data = saved.task_data; p.balance = saved.balance; });
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 600));
                Assert.Equal(ETaskStepState.Step_Began, Record(2001).current_step.step_state);
                Assert.Equal(0, Record(2001).current_step.event_count);
                Assert.Equal(1, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task));
                OpenTasks();
                Click(Row + "btn_start");
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas3/p_celebratePanel"), 300));
                Assert.Null(GameObject.Find("Canvas/Canvas3/p_conversationPanel(Clone)"));
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas3/p_celebratePanel/bg/continue")?.GetComponent<Button>().interactable == true, 600));
                Click("Canvas/Canvas3/p_celebratePanel/bg/continue");
                CallLetterPopupFocus();
            }
            finally
            {
                Leave();
            }
        }

        // The town's UI starts with the task tip panel; the mayor's last line tips the next quest, which slides in.
        [Fact]
        public void TheMayorsLastLineTipsTheNextQuest()
        {
            try
            {
                StartFirstQuest();
                const string tip = "Canvas/Canvas3/TaskTipUIPanel(Clone)/tips/TaskTipElement(Clone)";
                Assert.NotNull(GameObject.Find("Canvas/Canvas3/TaskTipUIPanel(Clone)/tips"));
                Assert.Null(GameObject.Find(tip));
                TalkOn();
                Click(Talk + "options/option1");
                TalkOn();
                Assert.True(Host.Program.Run(() => GameObject.Find(tip) != null, 60));
                Assert.Equal("Sign for the square", Text(tip + "/desc"));
                Assert.True(Host.Program.Run(() => GameObject.Find(tip).GetComponent<TaskTipElement>().m_ShowOver, 90));
                Assert.Equal(-173f, GameObject.Find(tip).transform.localPosition.x, 1);
            }
            finally
            {
                Leave();
            }
        }

        // Quest 2001 done (its story told, its reward confirmed) and 2002's star paid, by the task logic as the panel does it.
        internal static void FirstQuestDoneSecondTold()
        {
            var tasks = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic;
            tasks.OpenTaskSubMission(2001);
            Assert.True(Host.Program.Run(() => Shown(Talk + "next"), 300));
            FinishFirstStory();
            tasks.DispatchTriggerEvent(new PBEventTrigger { event_code = ETriggerEvent.Event_TaskConfirmReward, relate_id = 2001, amount = 1 });
            Assert.True(tasks.OpenTaskSubMission(2002));
        }

        // Confirming the last quest completes the milestone: its last step's coins (UIMilestoneComplete), then the blueprint of
        // the square (area 1) fills in its item, and the next milestone's quest is listed.
        [Fact]
        public void LastQuestCompletesTheMilestoneAndFillsItsBlueprint()
        {
            try
            {
                Town(2);
                FirstQuestDoneSecondTold();
                var tasks = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic;
                tasks.SubTaskCompleted(new SelbeRix.Common.ClientEvents.ClientEvent(0, new object[] { 2002, 102 }));
                OpenTasks();
                Assert.True(Host.Program.Run(() => Shown(Row + "btn_finish"), 60));
                Click(Row + "btn_finish");
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas3/UIMilestoneComplete/reward"), 300));
                Assert.Equal("200", Text("Canvas/Canvas3/UIMilestoneComplete/reward/count"));
                Assert.Equal(ETaskXState.TS_Completed, Record(1000).task_state);
                Assert.Equal(new[] { "1" }, LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetBluePrintFillItems(1));

                SuperScrollView.ClickEventListener.Get(GameObject.Find("Canvas/Canvas3/UIMilestoneComplete/tap")).OnPointerClick(null);
                Assert.True(Host.Program.Run(() => Shown("Canvas/Canvas2/p_bluePrintPanel/close"), 300));
                Assert.Equal("Square", Text("Canvas/Canvas2/p_bluePrintPanel/scroll/content/area(Clone)/title"));
                // A piece of the area (one per item of its config, shown once its quest is done) opens its details.
                UnityEngine.EventSystems.PointerInput.Click(GameObject.Find("Canvas/Canvas2/p_bluePrintPanel/scroll/content/area(Clone)/mask/1(Clone)/item2"));
                Assert.True(Host.Program.Run(() => Text("Canvas/Canvas2/p_bluePrintPanel/details/title") == "Shop", 30));
                Click("Canvas/Canvas2/p_bluePrintPanel/details/close");
                Assert.True(Host.Program.Run(() => !Shown("Canvas/Canvas2/p_bluePrintPanel/details"), 30));
                Click("Canvas/Canvas2/p_bluePrintPanel/close");
                Assert.True(Host.Program.Run(() => Text(Row + "desc") == "Furnish the park", 300));
                Assert.Equal("Open the park", Text(Panel + "panel_Task/milestone/title"));
            }
            finally
            {
                Leave();
            }
        }

        // The second quest's story (TaskEvents/102): a conversation, the clouds over the square cleared, the player's name
        // entered, the square's permit signed, the shop 1003 built on its timer, a celebration.
        [Fact]
        public void SecondStoryClearsTheCloudsNamesThePlayerAndSignsThePermit()
        {
            try
            {
                Town(2);
                TownMapTests.Panels();
                Assert.NotEmpty(Object.FindObjectsOfType<Cloud>());
                FirstQuestDoneSecondTold();
                Assert.True(Host.Program.Run(() => Shown(Talk + "next"), 300));
                TalkOn();
                const string name = "Canvas/Canvas2/p_namePanel/panel/";
                Assert.True(Host.Program.Run(() => Shown(name + "confirm"), 600));
                Assert.Empty(Object.FindObjectsOfType<Cloud>());
                Assert.False(GameObject.Find(name + "confirm").GetComponent<Button>().interactable);
                GameObject.Find(name + "input").GetComponent<InputField>().text = "Alice";
                UnityEngine.EventSystems.PointerInput.Click(GameObject.Find(name + "confirm"));
                const string sign = "Canvas/Canvas2/p_permitPanel/sign/", permit = "Canvas/Canvas2/p_permitPanel/permit/";
                // The permit panel, opened when the town loaded, takes the story's permit once the name is in: its reel comes in.
                Assert.True(Host.Program.Run(() => !UIManager.instance.IsShow("p_namePanel") && Shown("Canvas/Canvas2/p_permitPanel/reel/open"), 120));
                UnityEngine.EventSystems.PointerInput.Click(GameObject.Find("Canvas/Canvas2/p_permitPanel/reel/open"));
                Assert.True(Host.Program.Run(() => Shown(sign + "scroll/content/pad"), 30));
                SignPermit();
                Click(sign + "confirm");
                Assert.True(Host.Program.Run(() => Shown(permit + "close"), 60));
                Click(permit + "close");
                var timer = UIManager.GetInstance().GetUI<UIBuildingTimer>("p_timerPanel")._timerPanels[0].transform;
                Assert.True(Host.Program.Run(() => timer.Find("Complete").gameObject.activeInHierarchy, 300));
                Assert.Equal(EBuildingState.BS_Building, LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.GetBuildingState(1003));
                UnityEngine.EventSystems.PointerInput.Click(timer.Find("Complete").gameObject);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas3/p_celebratePanel/bg/continue")?.GetComponent<Button>().interactable == true, 600));
                Click("Canvas/Canvas3/p_celebratePanel/bg/continue");
                Assert.True(Host.Program.Run(() => Record(2002).current_step.step_state == ETaskStepState.Step_ConfirmReward, 300));
                Assert.Equal("Alice", LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name);
                Assert.NotNull(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetPermitData(1));
                Assert.Equal(EBuildingState.BS_Done, LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.GetBuildingState(1003));
            }
            finally
            {
                System.IO.File.Delete(AssetPathDefine.ArchivesPath + "/signature/1.png");
                Leave();
            }
        }

        // The task button opens the panel: the milestone's title and progress, the active quest with its star price.
        [Fact]
        public void TaskPanelListsTheActiveQuests()
        {
            try
            {
                Town();
                OpenTasks();
                Assert.Equal("Rebuild the square", Text(Panel + "panel_Task/milestone/title"));
                Assert.Equal("0%", Text(Panel + "panel_Task/milestone/percent"));
                Assert.Equal("Meet the mayor", Text(Row + "desc"));
                Assert.Equal("1", Text(Row + "btn_start/stars"));
                Assert.NotNull(GameObject.Find(Row + "btn_start"));
                Assert.Single(Object.FindObjectsOfType<TaskScrollElement>(), e => e.gameObject.activeInHierarchy);
            }
            finally
            {
                Leave();
            }
        }
    }
}
