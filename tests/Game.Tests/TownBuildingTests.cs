using System.Linq;
using SelbeRix;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TownMapTests;

namespace Game.Tests
{
    // The house 1001 at (15,16), the new player's with look 0: looks 0 (free) and 1 (30 dye); tapping it sends 101 to nav point 2 to wave.
    public class TownBuildingTests
    {
        static GameObject House => BuildingManager.instance.GetNormalBuilding(1001)[0].element.gameObject;
        static PlayerBuildingLogic Buildings => LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic;

        [Fact]
        public void TappingTheHouseSendsTheCharacterOverTheNavPointsToWave()
        {
            Town(() =>
            {
                var who = CharacterManager.instance.GetCharacter(101);
                var nav2 = (Vector2)NavigationPointManager.GetInstance().GetNavPoint(2).position;
                Finger(OnScreen(House), OnScreen(House), 1, House);
                Assert.IsType<NavNAnim>(CharacterManager.instance.CurrentAction);
                Headless.Step();
                Assert.True(who.IsNavgation && who.IsBubble);
                // It walks grid to grid, then turns, waves and the action ends.
                var last = Grid.GetGridDataByPos(who.transform.position);
                Assert.True(Host.Program.Run(() =>
                {
                    var now = Grid.GetGridDataByPos(who.transform.position);
                    Assert.True(now == last || Grid.GetSurroundingDatas(last).Contains(now));
                    last = now;
                    return !who.IsNavgation;
                }, 600));
                Assert.Equal(nav2, (Vector2)who.transform.position);
                Assert.False(who.IsBubble);
                Assert.True(who.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hello"));
                Assert.True(Host.Program.Run(() => CharacterManager.instance.CurrentAction == null, 60));
            });
        }

        [Fact]
        public void HoldingTheHouseOpensEditModeAndDyePaysForTheNewLook()
        {
            Town(() =>
            {
                var edit = UIManager.GetInstance().GetUI<UISelectAppearance>("p_editModePanel");
                Input.mousePosition = OnScreen(House);
                Input.Press(KeyCode.Mouse0);
                PointerInput.Down(House, Input.mousePosition);
                Headless.Step(15);
                Assert.True(edit.progress.gameObject.activeSelf);
                Headless.Step(30);
                PointerInput.Up();
                Input.Release(KeyCode.Mouse0);
                Headless.Step();
                // About a second's hold: the looks to choose from, the current one owned.
                Assert.True(BuildingManager.instance.GetNormalBuilding(1001)[0].enterEdit);
                Assert.Equal(new[] { true, true, false }, edit.items.Select(b => b.gameObject.activeSelf));
                Assert.True(edit.info_Have.gameObject.activeSelf);
                PointerInput.Click(edit.items[1].gameObject);
                Assert.Equal(("Blue roof", "30"), (edit.info_Name.text, edit.info_Money.text));
                Assert.True(edit.info_Money.gameObject.activeSelf);
                PointerInput.Click(edit.btn_Confirm.gameObject);
                Headless.Step();
                Assert.Equal(20, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Public));
                Assert.Equal(1, Buildings.GetBuildingAppearenceId(1001));
                Assert.False(Buildings.IsLockBuildingAppearanceId(1001, 1));
                Assert.Equal(new[] { "1(Clone)" }, House.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            }, p => p.balance.dye = 50);
        }

        // A look's id need not be its place in the list: the house's look 7, second in its list, loads as that look.
        [Fact]
        public void TheHousesLookLoadsByItsPlaceInTheList()
        {
            PBAppearanceConfig looks = null;
            try
            {
                Town(() => Assert.Equal(new[] { "1(Clone)" }, House.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)), p =>
                {
                    looks = GameConfigManager.instance.GetISheetById<PBAppearanceConfig>(1001);
                    looks.appearances[1].appearance_id = 7;
                    p.building_datas[0].cur_appearance_id = 7;
                });
            }
            finally
            {
                if (looks != null) looks.appearances[1].appearance_id = 1;
            }
        }

        // The player's look has no prefab (a third look, none made for it): the house shows none until another is chosen in edit mode.
        [Fact]
        public void ALookWithoutItsPrefabGivesWayToTheChosenOne()
        {
            PBAppearanceConfig looks = null;
            try
            {
                Town(() =>
                {
                    // Not in public edit (an earlier test's is left set in this process).
                    MapManager.InPublicEdit = false;
                    BuildingManager.instance.GetNormalBuilding(1001)[0].EnterEdit(false);
                    PointerInput.Click(UIManager.GetInstance().GetUI<UISelectAppearance>("p_editModePanel").items[1].gameObject);
                    Assert.Equal(new[] { "1(Clone)" }, House.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
                }, p =>
                {
                    looks = GameConfigManager.instance.GetISheetById<PBAppearanceConfig>(1001);
                    looks.appearances.Add(new PBBuildingAppearance { appearance_id = 2, icon = "house_1", cost = 30, name = "Green roof" });
                    p.building_datas[0].cur_appearance_id = 2;
                });
            }
            finally
            {
                looks?.appearances.RemoveAt(2);
            }
        }

        // Public edit opened by its button, the park's bubble tapped once shown: its building put on the map, the looks to choose.
        static UISelectAppearance TapParkBubble(int trigger, int building, System.Action shown = null)
        {
            PointerInput.Click(GameObject.Find("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_public"));
            var bubble = BuildingManager.instance.GetPublicTrigger(trigger);
            Assert.True(Host.Program.Run(() => MapManager.InPublicEdit && bubble.gameObject.activeInHierarchy && bubble.transform.localScale == Vector3.one, 300));
            shown?.Invoke();
            Headless.Step(60);
            Finger(OnScreen(bubble.element.gameObject), OnScreen(bubble.element.gameObject), 1, bubble.element.gameObject);
            var edit = UIManager.GetInstance().GetUI<UISelectAppearance>("p_editModePanel");
            Assert.True(Host.Program.Run(() => BuildingManager.instance.GetNormalBuilding(building).Count == 1 && edit.items[1].gameObject.activeSelf, 120));
            return edit;
        }

        // The park (public area 1, open to the new player): its bubble 2001 at (11,11) puts the bench 1002 (looks: 10 and 20 dye) at (12,10).
        [Fact]
        public void ParkBubbleInPublicEditPutsTheChosenBenchOnTheMap()
        {
            Town(() =>
            {
                var edit = TapParkBubble(2001, 1002, () =>
                {
                    var area = Object.FindObjectsOfType<PublicAreaElement>().Single();
                    Assert.Equal(("Park", "0%"), (area.area_Text.text, area.progress_Text.text));
                });
                Assert.Same(BuildingManager.instance.GetNormalBuilding(1002)[0].gameObject, Grid[I(12, 10)].GetProxy(EMapGridLayer.ML_Building).gameObject);
                PointerInput.Click(edit.items[1].gameObject);
                PointerInput.Click(edit.btn_Confirm.gameObject);
                Headless.Step(30);
                // The placement has ended: public edit follows the camera between areas again.
                Assert.False(UIManager.GetInstance().GetUI<UIPublicEdit>("p_publicEditPanel").enterSelect);
                Assert.Equal(10, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Public));
                Assert.Equal(1, Buildings.GetBuildingAppearenceId(1002));
                Assert.Equal(50, LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetPublicAreaMilestone(1));
                Assert.Null(BuildingManager.instance.GetPublicTrigger(2001));
                var cached = ProtoBuf.Serializer.Deserialize<PBMap>(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(MapManager.GetCachedFilePath(MapManager.DefaultMapId))));
                Assert.Contains(cached.chunks.SelectMany(c => c.grids).Single(g => g.grid_idx == I(12, 10)).layers, l => l.id == 1002);
            }, p => p.balance.dye = 30);
        }

        // The bench in, the park at 50%: the bubble 2002 it unlocked, at (9,11), puts the fountain 1006 at (10,10); its 50 finish the park,
        // the milestone screen pays its 100 coins, its tap names the park and opens the ribbon, whose cut (a swipe from one side across
        // to the other) leads to the park's closing conversation; its end closes the ribbon.
        [Fact]
        public void ParkFountainTakesTheParkTo100AndItsRibbonCut()
        {
            Town(() =>
            {
                var edit = TapParkBubble(2002, 1006);
                Assert.Same(BuildingManager.instance.GetNormalBuilding(1006)[0].gameObject, Grid[I(10, 10)].GetProxy(EMapGridLayer.ML_Building).gameObject);
                int coins = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                PointerInput.Click(edit.btn_Confirm.gameObject);
                Assert.True(Host.Program.Run(() => QuestTests.Text("Canvas/Canvas3/UIMilestoneComplete/reward/count") == "100", 300));
                Assert.True(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetPublicAreaDatas().Single().done);
                Assert.Equal(coins + 100, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin));
                SuperScrollView.ClickEventListener.Get(GameObject.Find("Canvas/Canvas3/UIMilestoneComplete/tap")).OnPointerClick(null);
                Assert.True(Host.Program.Run(() => QuestTests.Text("Canvas/Canvas3/p_transitionPanel/tips") == "Park is finished !", 120));
                const string ribbon = "Canvas/Canvas2/p_ribbonCuttingPanel/touch/";
                Assert.True(Host.Program.Run(() => GameObject.Find(ribbon + "left") != null, 400));
                PointerInput.Down(GameObject.Find(ribbon + "left"));
                PointerInput.Enter(GameObject.Find(ribbon + "right"));
                PointerInput.Up();
                Assert.True(Host.Program.Run(() => QuestTests.Text(QuestTests.Talk + "actors/actor0/box/words") == "The park is open! Everyone will love it.", 300));
                QuestTests.TalkOn();
                Assert.True(Host.Program.Run(() => !UIManager.instance.IsShow("p_ribbonCuttingPanel"), 120));
            }, p =>
            {
                p.public_datas[0].milestone = 50;
                p.public_datas[0].unlockedTriggers[0] = 2002;
                p.map_status.Add(new PBMapGridStatusData { grid_idx = I(12, 10), status_id = "2", step_idx = 1 });
                p.building_datas.Add(new PBBuildingData { building_id = 1002, building_state = EBuildingState.BS_Done });
            });
        }

        // The bench and at once the fountain it unlocks, each put in while the progress before it still counts up: the park reaches 100%.
        [Fact]
        public void ParkBenchThenFountainInQuickSuccessionFinishThePark()
        {
            Town(() =>
            {
                var edit = TapParkBubble(2001, 1002);
                PointerInput.Click(edit.items[0].gameObject);
                PointerInput.Click(edit.btn_Confirm.gameObject);
                var bubble = BuildingManager.instance.GetPublicTrigger(2002);
                Assert.True(Host.Program.Run(() => bubble.gameObject.activeInHierarchy && bubble.transform.localScale == Vector3.one, 300));
                Headless.Step(60);
                Finger(OnScreen(bubble.element.gameObject), OnScreen(bubble.element.gameObject), 1, bubble.element.gameObject);
                Assert.True(Host.Program.Run(() => BuildingManager.instance.GetNormalBuilding(1006).Count == 1 && BuildingManager.instance.GetNormalBuilding(1006)[0].enterEdit && edit.btn_Confirm.interactable, 120));
                PointerInput.Click(edit.btn_Confirm.gameObject);
                Assert.True(Host.Program.Run(() => QuestTests.Text("Canvas/Canvas3/UIMilestoneComplete/reward/count") == "100", 300));
                Assert.True(Host.Program.Run(() => !MapManager.InPublicEdit, 120));
            }, p => p.balance.dye = 30);
        }

        // The bench 1002 once in the park: a tap sends 101 to nav point 3 speaking (NavNDialogue), where it turns and waves.
        [Fact]
        public void TappingTheBenchSendsTheCharacterOverSpeaking()
        {
            Town(() =>
            {
                var bench = BuildingManager.instance.GetNormalBuilding(1002)[0].element.gameObject;
                var who = CharacterManager.instance.GetCharacter(101);
                Finger(OnScreen(bench), OnScreen(bench), 1, bench);
                Assert.IsType<NavNDialogue>(CharacterManager.instance.CurrentAction);
                Headless.Step();
                Assert.True(who.IsNavgation && who.IsBubble);
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas1/p_bubblePanel/Panel/Dialogue/Text")?.GetComponent<Text>().text == "A fine place to rest!", 30));
                Assert.True(Host.Program.Run(() => !who.IsNavgation, 600));
                Assert.Equal((Vector2)NavigationPointManager.GetInstance().GetNavPoint(3).position, (Vector2)who.transform.position);
                Assert.True(who.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hello"));
                // It speaks on for two seconds, then the bubble closes and the action ends.
                Assert.True(who.IsBubble);
                Assert.True(Host.Program.Run(() => CharacterManager.instance.CurrentAction == null, 90));
                Assert.False(who.IsBubble);
            }, p =>
            {
                p.map_status.Add(new PBMapGridStatusData { grid_idx = I(12, 10), status_id = "2", step_idx = 1 });
                p.building_datas.Add(new PBBuildingData { building_id = 1002, building_state = EBuildingState.BS_Done });
            });
        }

        // The shop 1003 (status 5 at (18,15)) takes 5 seconds to build.
        [Fact]
        public void QuestBuildsTheShopOnATimerUntilItsCompleteButton()
        {
            Town(() =>
            {
                var timer = UIManager.GetInstance().GetUI<UIBuildingTimer>("p_timerPanel");
                var panel = timer._timerPanels[0].transform;
                var step = Quest("{\"type\": \"NewBuilding\", \"_buildId\": 1003}", 77);
                // The step puts the shop on the map and the timer over it, counting the 5 seconds.
                Assert.True(Host.Program.Run(() => panel.gameObject.activeSelf, 120));
                Assert.Same(BuildingManager.instance.GetNormalBuilding(1003)[0].gameObject, Grid[I(18, 15)].GetProxy(EMapGridLayer.ML_Building).gameObject);
                Assert.Equal(EBuildingState.BS_Building, Buildings.GetBuildingState(1003));
                Assert.Equal(5, panel.Find("Timer/Slider_Timer").GetComponent<Slider>().maxValue);
                Assert.True(panel.Find("Timer").gameObject.activeSelf);
                Assert.True(Host.Program.Run(() => panel.Find("Complete").gameObject.activeSelf, 200));
                PointerInput.Click(panel.Find("Complete").gameObject);
                // Its complete button finishes the step: the timer closes and the shop is done.
                Assert.True(Host.Program.Run(() => step.ExecutionStatus == BehaviorDesigner.Runtime.Tasks.TaskStatus.Success, 30));
                Assert.False(panel.gameObject.activeSelf);
                Assert.Equal(EBuildingState.BS_Done, Buildings.GetBuildingState(1003));
            });
        }
    }
}
