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
        // Quest 2004's story (TaskEvents/104): the camera to the lane, its road triggers (status 6) touched in order, the lane
        // paved (status 4) and named in p_namePanel (road 1, PBRoadConfig 1); the name is kept in the profile.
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
                    Vector2 at = Camera.main.WorldToScreenPoint(t.transform.position);
                    TownMapTests.Finger(at, at);
                    if (t == lane[2]) Assert.Equal(new[] { false, false, true, true }, lane.Select(l => l.gameObject.activeSelf));
                }
                const string name = "Canvas/Canvas2/p_namePanel/panel/";
                Assert.True(Host.Program.Run(() => GameObject.Find(name + "confirm") != null, 600));
                Assert.Empty(Object.FindObjectsOfType<RoadTrigger>());
                Assert.Equal(4, Object.FindObjectsOfType<Road>().Length);
                Assert.Equal("Maple Lane", GameObject.Find(name + "input").GetComponent<InputField>().text);
                GameObject.Find(name + "input").GetComponent<InputField>().text = "Elm Road";
                QuestTests.Click(name + "confirm");
                Assert.True(Host.Program.Run(() => QuestTests.Record(2004).current_step.step_state == ETaskStepState.Step_ConfirmReward, 300));
                Application.Quit();
                Assert.Equal("Elm Road", PlayerDataManager.GetPlayerProfile().road_datas.Single(r => r.roadId == 1).roadName);
            }
            finally
            {
                QuestTests.Leave();
            }
        }
    }
}
