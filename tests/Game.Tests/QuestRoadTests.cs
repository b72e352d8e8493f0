using System.Linq;
using SelbeRix;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class QuestRoadTests
    {
        // Quest 2004's story (TaskEvents/104): the camera to the lane, its road triggers (status 6, step 1) touched in order, the lane
        // paved (step 2) and named in p_namePanel (road 1, PBRoadConfig 1); the name and the paved lane are kept in the profile.
        [Fact]
        public void RoadStoryPavesTheLaneAndKeepsItsName()
        {
            try
            {
                QuestTests.Town();
                var tasks = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic;
                tasks.AvtiveTask(2004, 2003);
                Assert.True(tasks.OpenTaskSubMission(2004));
                Assert.True(Host.Program.Run(() => Object.FindObjectsOfType<RoadTrigger>().Length == 4 && GameObject.Find("Indicate(Clone)") != null, 600));
                var lane = Object.FindObjectsOfType<RoadTrigger>().OrderBy(t => t.GetComponent<MapElement>().groupIndex).ToArray();
                // Out of order, a touch does nothing; in order, each closes the one before.
                foreach (var t in lane.Skip(3).Concat(lane))
                {
                    Vector2 at = TownMapTests.OnScreen(t.gameObject);
                    TownMapTests.Finger(at, at);
                    if (t == lane[2]) Assert.Equal(new[] { false, false, true, true }, lane.Select(l => l.gameObject.activeSelf));
                }
                const string name = "Canvas/Canvas2/p_namePanel/panel/";
                Assert.True(Host.Program.Run(() => GameObject.Find(name + "confirm") != null, 600));
                Assert.Empty(Object.FindObjectsOfType<RoadTrigger>());
                Assert.Equal(4, Object.FindObjectsOfType<Road>().Length);
                Assert.Equal("Maple", GameObject.Find(name + "input").GetComponent<InputField>().text);
                GameObject.Find(name + "input").GetComponent<InputField>().text = "Elmway";
                Assert.True(GameObject.Find(name + "confirm").GetComponent<Button>().interactable);
                QuestTests.Click(name + "confirm");
                Assert.True(Host.Program.Run(() => QuestTests.Record(2004).current_step.step_state == ETaskStepState.Step_ConfirmReward, 300));
                Application.Quit();
                var saved = PlayerDataManager.GetPlayerProfile();
                Assert.Equal("Elmway", saved.road_datas.Single(r => r.roadId == 1).roadName);
                Assert.Equal(("6", 2), saved.map_status.Where(m => m.grid_idx == 228).Select(m => (m.status_id, m.step_idx)).Single());
            }
            finally
            {
                QuestTests.Leave();
            }
        }
    }
}
