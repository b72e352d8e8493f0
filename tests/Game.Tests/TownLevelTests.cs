using System;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TownLevelTests
    {
        static Button Btn(string path) => GameObject.Find(path).GetComponent<Button>();

        // From the town: the level button, the preview's start; the level's start banner (LevelStart) comes and goes, then
        // the board waits for the first swap.
        internal static void StartLevel()
        {
            Assert.True(Host.Program.Run(Host.Scenes.AtTown, 600));
            Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3") != null, 300));
            Btn("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3").onClick.Invoke();
            Assert.True(Host.Program.Run(() => UIManager.instance.IsShow("LevelPreview") && GameObject.Find("Canvas/Canvas2/LevelPreview/bg/BtnStart") != null, 300));
            Btn("Canvas/Canvas2/LevelPreview/bg/BtnStart").onClick.Invoke();
            Assert.True(Host.Program.Run(() => FSMManager.Inst?.GameStateMachine?.GetCurrentStateType() == GameStateMachine.eStateType.Wait, 2000));
        }

        // The town's level button opens the preview; its start spends a heart and loads the game scene with the level; a win returns to the town.
        [Fact]
        public void LevelButtonPlaysTheLevelForAHeartAndAWinReturnsToTheTown()
        {
            try
            {
                TownTests.EnterTown(p => { p.account.user_id = "levelplayer"; p.balance.heart = 3; });
                StartLevel();
                Assert.Equal(2, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Heart));
                Assert.Equal(LevelManager.GetInstance().GetLevelSetup(1).level_file, Match3PlayData.GetInstance().Data.level_name);

                // Won, LevelFinished's exit goes back to the town with the next level on the button.
                Match3PlayTests.Play(20);
                Assert.True(Host.Program.Run(() => UIManager.instance.IsShow("LevelFinished") && GameObject.Find("Canvas/Canvas2/LevelFinished/exit_btn") != null, 3000));
                // Its award shows the one badge the win adds.
                Assert.Equal("1", QuestTests.Text("Canvas/Canvas2/LevelFinished/badge_num"));
                Btn("Canvas/Canvas2/LevelFinished/exit_btn").onClick.Invoke();
                Vector2? staged = null;
                Assert.True(Host.Program.Run(() =>
                {
                    var who = CharacterManager.instance.GetCharacter(101);
                    if (staged == null && who != null && who.gameObject.activeSelf) staged = who.transform.position;
                    return Host.Scenes.AtTown() && !UIManager.instance.IsShow("LevelLoading");
                }, 1000));
                Assert.Equal("2", GameObject.Find("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3/Level").GetComponent<Text>().text);
                // Back from a level, the town stages its characters by PBInitCharacterConfig's back config: 101 at nav point 2.
                Assert.Equal((Vector2)NavigationPointManager.GetInstance().GetNavPoint(2).position, staged);
                // The level button then first shows the booster the win unlocked, with its count.
                Btn("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3").onClick.Invoke();
                Assert.True(Host.Program.Run(() => QuestTests.Shown("Canvas/Canvas2/AwardBoosters/bg/icon"), 300));
                Assert.Equal("1", QuestTests.Text("Canvas/Canvas2/AwardBoosters/bg/num_bg/count"));
            }
            finally
            {
                TownTests.LeaveTown();
            }
        }
    }
}
