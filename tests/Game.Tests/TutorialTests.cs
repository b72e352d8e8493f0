/*
 * Drives four tutorials through the running game. Each test sets up the town through QuestTests,
 * presses UI objects found by their hierarchy path, and waits with Host.Program.Run, which returns
 * whether its condition came true within the given count. It then checks the tutorial dialog's
 * text, GameManager.TutorialState and TutorialManager's Data. Every test calls QuestTests.Leave in
 * a finally block, so a failed assertion still tears the session down before the next test runs.
 */
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// This is the text object inside the instantiated tutorial step, and it shows each step's
        /// prompt; when GameObject.Find returns null for it, the tutorial is taken as closed.
        /// </summary>
        const string Dialog = "tutorialstep(Clone)/dialog/Text";

        // Back in the town after winning level 1, the task tutorial (PBTutorial TeachTask) points at the task book, then at
        // the quest's start button; paying the star ends it.
        [Fact]
        public void FirstTownTutorialTeachesTheTaskPanel()
        {
            try
            {
                QuestTests.Town(0);
                QuestTests.Click("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3");
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelPreview/bg/BtnStart") != null, 300));
                QuestTests.Click("Canvas/Canvas2/LevelPreview/bg/BtnStart");
                // The null-conditionals keep this poll from throwing while FSMManager or its state
                // machine does not exist yet; Wait is the state in which the board accepts moves.
                Assert.True(Host.Program.Run(() => SelbeRix.Match3.FSMManager.Inst?.GameStateMachine?.GetCurrentStateType() == SelbeRix.Match3.GameStateMachine.eStateType.Wait, 2000));
                Match3PlayTests.Play(20);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn") != null, 3000));
                QuestTests.Click("Canvas/Canvas2/LevelFinished/exit_btn");

                // The tutorial opens only after the player leaves the finished level, so this wait
                // is long enough to cover the return to town.
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "You earned a star! Tap the task book.", 1000));
                Assert.Equal(eTutorialState.TeachTask, GameManager.TutorialState);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_task") != null, 300));
                QuestTests.Click("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_task");
                // Both conditions are checked in one poll: the dialog must have moved to its
                // second step and the quest row's start button must exist before it is clicked.
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Spend the star to help the mayor." && GameObject.Find(QuestTests.Row + "btn_start") != null, 300));
                QuestTests.Click(QuestTests.Row + "btn_start");
                Assert.True(Host.Program.Run(() => GameObject.Find(QuestTests.Talk + "next") != null, 300));
                // Paying the star ends the tutorial, so the state is back to None, Data is cleared
                // and the dialog object is gone.
                Assert.Equal(eTutorialState.None, GameManager.TutorialState);
                Assert.Null(MonoBehaviourSingleton<TutorialManager>.instance.Data);
                Assert.Null(GameObject.Find(Dialog));
            }
            finally
            {
                QuestTests.Leave();
            }
        }

        // A tutorial started again in the session (as the town's after level 1's) takes one step per step event (1103), and its
        // end calls the finish callback.
        [Fact]
        public void TutorialStartedAgainTakesOneStepPerEventAndReportsItsEnd()
        {
            try
            {
                QuestTests.Town(1);
                var tutorials = MonoBehaviourSingleton<TutorialManager>.instance;
                // Loading the TeachTask sheet by id lets the tutorial start directly, without
                // playing a level first.
                var teach = MonoBehaviourSingleton<GameConfigManager>.instance.GetSSheetById<SelbeRix.Config.PBTutorial>("TeachTask");
                tutorials.StartTutorial(teach);
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "You earned a star! Tap the task book.", 300));
                bool finished = false;
                // Starting the same tutorial again, now with a finish callback, must not skip
                // ahead; the next check expects the dialog to still show the first step.
                tutorials.StartTutorial(teach, () => finished = true);
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "You earned a star! Tap the task book.", 300));
                MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance.PushEvent(1103);
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Spend the star to help the mayor.", 300));
                // The callback has not fired after the first step, which shows it belongs to the
                // tutorial's end and not to each step.
                Assert.False(finished);
                MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance.PushEvent(1103);
                // The second push is the last step, so the callback fires and a short wait is
                // enough.
                Assert.True(Host.Program.Run(() => finished, 60));
                Assert.Null(tutorials.Data);
            }
            finally
            {
                QuestTests.Leave();
            }
        }

        // The third quest's story (TaskEvents/103) teaches the park (PrepareTutorial with PBTutorial PublicEdit): the park
        // button, the bench's bubble, a look; the tutorial's end lets the story end (FinishTutorial).
        [Fact]
        public void StoryTutorialTeachesFurnishingThePark()
        {
            try
            {
                QuestTests.Town(3);
                TownMapTests.Panels();
                QuestTests.FirstQuestDoneSecondTold();
                var tasks = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic;
                // These calls report the sub-task's completion and the reward confirmation for
                // 2002 through the task logic's own entry points, which lets
                // OpenTaskSubMission(2003) succeed and start the story.
                tasks.SubTaskCompleted(new SelbeRix.Common.ClientEvents.ClientEvent(0, new object[] { 2002, 102 }));
                tasks.DispatchTriggerEvent(new SelbeRix.Config.PBEventTrigger { event_code = SelbeRix.Config.ETriggerEvent.Event_TaskConfirmReward, relate_id = 2002, amount = 1 });
                Assert.True(tasks.OpenTaskSubMission(2003));

                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Tap the park to furnish it.", 300));
                Assert.Equal(eTutorialState.PublicEdit, GameManager.TutorialState);
                UnityEngine.EventSystems.PointerInput.Click(GameObject.Find("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_public"));
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Tap the bubble where the bench goes.", 300));
                var bubble = BuildingManager.instance.GetPublicTrigger(2001);
                // The bubble is tapped only once it is active and its scale has reached one;
                // Step(60) then lets more frames pass before its screen position is read.
                Assert.True(Host.Program.Run(() => bubble.gameObject.activeInHierarchy && bubble.transform.localScale == Vector3.one, 300));
                Headless.Step(60);
                Vector2 at = TownMapTests.OnScreen(bubble.element.gameObject);
                // The press starts and ends at the same screen point on the bubble's element, so
                // it counts as a tap.
                TownMapTests.Finger(at, at, 1, bubble.element.gameObject);
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Pick a bench you like.", 300));
                var edit = UIManager.GetInstance().GetUI<UISelectAppearance>("p_editModePanel");
                // The second item of the appearance panel is clicked only once it is active.
                Assert.True(Host.Program.Run(() => edit.items[1].gameObject.activeSelf, 120));
                UnityEngine.EventSystems.PointerInput.Click(edit.items[1].gameObject);
                // Picking a bench moves quest 2003's current step to Step_ConfirmReward, so the
                // story reached its end once the tutorial finished.
                Assert.True(Host.Program.Run(() => QuestTests.Record(2003).current_step.step_state == SelbeRix.Config.ETaskStepState.Step_ConfirmReward, 300));
                Assert.Equal(eTutorialState.None, GameManager.TutorialState);
                Assert.Null(GameObject.Find(Dialog));
            }
            finally
            {
                QuestTests.Leave();
            }
        }

        // Level 1 starts with its tutorial (PBTutorial level_1): input only on the two chips it shows; swapping them uses
        // the level's first step and ends the tutorial, and the board takes input on every cell again.
        [Fact]
        public void FirstLevelTutorialShowsTheFirstSwap()
        {
            try
            {
                QuestTests.Town();
                QuestTests.Click("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3");
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelPreview/bg/BtnStart") != null, 300));
                QuestTests.Click("Canvas/Canvas2/LevelPreview/bg/BtnStart");
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Swap two chips to make a row of three.", 2000));
                var board = SelbeRix.Match3.LevelController.Inst.Level.ChessBoard;
                // While the tutorial runs, the board takes input only on its enabled cells, has
                // general input disabled, and its state machine is waiting for a move.
                Assert.True(Host.Program.Run(() => board.UseOnlyEnableInputCell && board.DisableInput
                    && SelbeRix.Match3.FSMManager.Inst.GameStateMachine.GetCurrentStateType() == SelbeRix.Match3.GameStateMachine.eStateType.Wait, 2000));
                // A swap elsewhere is refused.
                Match3PlayTests.Drag(new SelbeRix.Match3.Position(0, 0), new SelbeRix.Match3.Position(1, 0));
                // This condition never holds, so the call simply lets 30 steps pass; a wrongly
                // accepted swap would have time to show.
                Host.Program.Run(() => false, 30);
                // LeftSteps is still 20, which proves the swap at (0,0)–(1,0) was refused.
                Assert.Equal(20, SelbeRix.Match3.LevelController.Inst.Level.LevelGoal.LeftSteps);
                Match3PlayTests.Drag(new SelbeRix.Match3.Position(2, 0), new SelbeRix.Match3.Position(2, 1));
                Assert.True(Host.Program.Run(() => MonoBehaviourSingleton<TutorialManager>.instance.Data == null, 300));
                // The tutorial's swap between (2,0) and (2,1) is the first real move, so LeftSteps
                // goes from 20 to 19.
                Assert.Equal(19, SelbeRix.Match3.LevelController.Inst.Level.LevelGoal.LeftSteps);
                // Both flags are cleared again, so every cell takes input.
                Assert.False(board.UseOnlyEnableInputCell || board.DisableInput);
            }
            finally
            {
                QuestTests.Leave();
            }
        }
    }
}
