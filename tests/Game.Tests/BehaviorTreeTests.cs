using System.Linq;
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

        // A story tree as TaskEventManager runs it: its taskId and actionId variables set, a saved record loaded before it starts.
        static BehaviorTree Story(string root, int actionId = 0, PBTaskEventRecord saved = null)
        {
            var bt = new GameObject("story").AddComponent<BehaviorTree>();
            bt.tree = "{\"variables\":[{\"name\":\"taskId\",\"type\":\"SharedInt\",\"value\":0},{\"name\":\"actionId\",\"type\":\"SharedInt\",\"value\":" + actionId + "}],\"root\":" + root + "}";
            if (saved != null) ((IPersistentNode)bt.GetBehaviorSource().RootTask).DeSerialize(saved);
            return bt;
        }

        static PBTaskEventRecord Saved(BehaviorTree bt)
        {
            var record = new PBTaskEventRecord();
            ((IPersistentNode)bt.GetBehaviorSource().RootTask).Serialize(record);
            return record;
        }

        static int Frames(BehaviorTree bt)
        {
            int from = Time.frameCount;
            return Headless.RunUntil(() => bt.ExecutionStatus == TaskStatus.Success, 200) ? Time.frameCount - from : -1;
        }

        const string Pair = "{\"type\":\"PersistentParallel\",\"children\":[{\"type\":\"Delay\",\"_time\":0.3},{\"type\":\"Delay\",\"_time\":0.6}]}";

        // Parallel: its children run together, the tree lasts as its longest child; a failed child (a check that fails a
        // sequence: steps themselves never fail) ends it at once with Success, ending the others unsaved; on resume a child saved
        // as done is skipped and the rest run again.
        [Fact]
        public void PersistentParallelRunsChildrenTogetherAFailureClosesThemAndResumeSkipsTheDone()
        {
            try
            {
                QuestTests.Town();
                var bt = Story(Pair);
                Assert.InRange(Frames(bt), 18, 20);
                Assert.Equal(new[] { 2, 2 }, Saved(bt).evt_node_state);

                bt = Story("{\"type\":\"PersistentParallel\",\"children\":[{\"type\":\"Delay\",\"_time\":1}," +
                           "{\"type\":\"PersistentSequence\",\"children\":[{\"type\":\"JudgeTaskComplete\",\"taskId\":2001},{\"type\":\"Delay\",\"_time\":0.1}]}]}");
                Headless.Step(2);
                Assert.Equal(TaskStatus.Success, bt.ExecutionStatus);
                Assert.Equal(new[] { 0, 0 }, Saved(bt).evt_node_state);

                bt = Story(Pair, 0, new PBTaskEventRecord { evt_node_state = { (int)eNodeSavedStatus.InActive, (int)eNodeSavedStatus.End } });
                Assert.InRange(Frames(bt), 9, 11);
            }
            finally
            {
                QuestTests.Leave();
            }
        }

        // Entry: one child, run once; what it saves and loads is its child's, so a fully saved story ends at once on resume.
        [Fact]
        public void PersistentEntryPassesItsChildsStateThrough()
        {
            Headless.Reset();
            const string story = "{\"type\":\"PersistentEntry\",\"children\":[{\"type\":\"PersistentSequence\",\"children\":[{\"type\":\"Delay\",\"_time\":0.3},{\"type\":\"Delay\",\"_time\":0.3}]}]}";
            var bt = Story(story);
            Assert.InRange(Frames(bt), 18, 20);
            var saved = Saved(bt);
            Assert.Equal(new[] { 2, 2 }, saved.evt_node_state);
            Headless.Reset();
            Assert.InRange(Frames(Story(story, 0, saved)), 1, 2);
        }

        // Interaction: its children run in order, then it holds until COMPLETE_TASK names its tree's action id (another id does
        // nothing); the event marks every step beneath done, so a step still running (NeverEnd) ends and is skipped on resume.
        [Fact]
        public void PersistentInteractionHoldsUntilItsOwnCompleteTaskAndMarksItsStepsDone()
        {
            Headless.Reset();
            const string story = "{\"type\":\"PersistentInteraction\",\"children\":[{\"type\":\"Delay\",\"_time\":0.1},{\"type\":\"NeverEnd\"}]}";
            var bt = Story(story, 9103);
            Headless.Step(30);
            var events = SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance;
            events.PushEvent(NetManagertoLua.GameEventID.E_Task_Interrupt, true, 0, 9101);
            Headless.Step(5);
            Assert.Equal(TaskStatus.Running, bt.ExecutionStatus);
            Assert.Equal(new[] { 2, 0 }, Saved(bt).evt_node_state);
            events.PushEvent(NetManagertoLua.GameEventID.E_Task_Interrupt, true, 0, 9103);
            Headless.Step(2);
            Assert.Equal(TaskStatus.Success, bt.ExecutionStatus);
            Assert.Equal(new[] { 2, 2 }, Saved(bt).evt_node_state);
            // A tree stopped before its event hears it no more.
            bt = Story(story, 9103);
            Headless.Step(30);
            bt.DisableBehavior();
            events.PushEvent(NetManagertoLua.GameEventID.E_Task_Interrupt, true, 0, 9103);
            Assert.Equal(new[] { 2, 0 }, Saved(bt).evt_node_state);
        }

        // Image bubble: while it runs, a speaker a conversation names shows a bubble (out of view too, where the town shows none);
        // FinishConversation ends it, and then none does.
        [Fact]
        public void ImageBubbleShowsTheNamedSpeakersUntilItsConversationEnds()
        {
            try
            {
                QuestTests.Town();
                var events = SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance;
                var mayor = CharacterManager.instance.GetCharacter(101);
                CameraController.camera.transform.position += new Vector3(100, 0, 0);
                Headless.Step(2);
                Assert.False(mayor.IsRendering);
                var bt = Story("{\"type\":\"DialogueBubble\",\"_bubbleType\":1,\"_duration\":2,\"m_Words\":\"bubble/baker_thanks\"}");
                Headless.Step(2);
                events.PushEvent(NetManagertoLua.GameEventID.E_Task_SetConversionBubble, true, 0, 101);
                Assert.True(mayor.IsBubble);
                mayor.CloseBubble();
                events.PushEvent(NetManagertoLua.GameEventID.E_Task_FinishConversation, true, 0, 0);
                Headless.Step(2);
                Assert.Equal(TaskStatus.Success, bt.ExecutionStatus);
                events.PushEvent(NetManagertoLua.GameEventID.E_Task_SetConversionBubble, true, 0, 101);
                Assert.False(mayor.IsBubble);
            }
            finally
            {
                QuestTests.Leave();
            }
        }

        // Post condition: it records its tree's action id as it starts; with a prerequisite unrecorded its children are marked
        // done and never start (saved so, they stay skipped on resume); once recorded they run.
        [Fact]
        public void PersistentPostConditionRunsItsChildrenOnlyAfterItsPrerequisites()
        {
            try
            {
                QuestTests.Town();
                var actions = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().CharacterLogic;
                const string story = "{\"type\":\"PersistentPostCondition\",\"preActionId\":[105],\"children\":[{\"type\":\"Delay\",\"_time\":0.5}]}";
                var bt = Story(story, 107);
                Assert.InRange(Frames(bt), 1, 2);
                Assert.True(actions.HasActionIdData(107));
                Assert.Equal(new[] { 2 }, Saved(bt).evt_node_state);
                // A composite child (no step itself) is not started either.
                Assert.InRange(Frames(Story("{\"type\":\"PersistentPostCondition\",\"preActionId\":[105],\"children\":[{\"type\":\"PersistentSequence\",\"children\":[{\"type\":\"Delay\",\"_time\":0.5}]}]}", 107)), 1, 2);
                actions.AddActionIdData(105);
                Assert.InRange(Frames(Story(story, 107)), 15, 17);
            }
            finally
            {
                QuestTests.Leave();
            }
        }
    }
}
