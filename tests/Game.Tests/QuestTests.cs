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

        // The town with a new player's quests: milestone 1000 begun, its first quest 2001 waiting for a star.
        internal static void Town(int stars = 1)
        {
            TownTests.EnterTown(p => { p.account.user_id = "questplayer"; p.balance.star = stars; });
            Assert.True(Host.Program.Run(Host.Scenes.AtTown, 600));
        }

        internal static void OpenTasks()
        {
            Click("Canvas/Canvas0/GameView/Anchor_BottomLeft/btn_task");
            Assert.True(Host.Program.Run(() => GameObject.Find(Row + "desc") != null, 300));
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
                Assert.Single(Object.FindObjectsOfType<TaskScrollElement>().Where(e => e.gameObject.activeInHierarchy));
            }
            finally
            {
                TownTests.LeaveTown();
            }
        }
    }
}
