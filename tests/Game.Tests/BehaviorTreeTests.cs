using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BehaviorTreeTests
    {
        [Fact]
        public void PersistentSequenceOfDelaysRunsOnTheFrameLoopAndSavesItsSteps()
        {
            Headless.Reset();
            var bt = new GameObject("story").AddComponent<BehaviorTree>();
            bt.tree = "{\"variables\":[{\"name\":\"wait\",\"type\":\"SharedFloat\",\"value\":0.5}],\"root\":{\"type\":\"PersistentSequence\"," +
                      "\"children\":[{\"type\":\"Delay\",\"_time\":0.2},{\"type\":\"Delay\",\"_time\":{\"name\":\"wait\"}}]}}";
            int ended = 0;
            bt.OnBehaviorEnd += b => ended++;
            float t0 = Time.realtimeSinceStartup;

            Assert.True(Headless.RunUntil(() => bt.ExecutionStatus == TaskStatus.Success, 100));
            Assert.True(Time.realtimeSinceStartup - t0 >= 0.7f);
            Assert.Equal(1, ended);

            var record = new PBTaskEventRecord();
            ((PersistentSequence)bt.GetBehaviorSource().RootTask).Serialize(record);
            Assert.Equal(new[] { (int)eNodeSavedStatus.End, (int)eNodeSavedStatus.End }, record.evt_node_state);
        }
    }
}
