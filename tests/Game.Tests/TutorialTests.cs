using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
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
                Assert.True(Host.Program.Run(() => SelbeRix.Match3.FSMManager.Inst?.GameStateMachine?.GetCurrentStateType() == SelbeRix.Match3.GameStateMachine.eStateType.Wait, 2000));
                Match3PlayTests.Play(20);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn") != null, 3000));
                QuestTests.Click("Canvas/Canvas2/LevelFinished/exit_btn");

                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "You earned a star! Tap the task book.", 1000));
                Assert.Equal(eTutorialState.TeachTask, GameManager.TutorialState);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_task") != null, 300));
                QuestTests.Click("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_task");
                Assert.True(Host.Program.Run(() => QuestTests.Text(Dialog) == "Spend the star to help the mayor." && GameObject.Find(QuestTests.Row + "btn_start") != null, 300));
                QuestTests.Click(QuestTests.Row + "btn_start");
                Assert.True(Host.Program.Run(() => GameObject.Find(QuestTests.Talk + "next") != null, 300));
                Assert.Equal(eTutorialState.None, GameManager.TutorialState);
                Assert.Null(MonoBehaviourSingleton<TutorialManager>.instance.Data);
                Assert.Null(GameObject.Find(Dialog));
            }
            finally
            {
                QuestTests.Leave();
            }
        }
    }
}
