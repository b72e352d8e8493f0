using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using IxneLix.MetaGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuestRulesTests
    {
        static PlayerTaskLogic Tasks => LogicSingleton<PlayerLogic>.GetInstance().TaskLogic;
        static int Stars => LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task);
        static void Trigger(ETriggerEvent e, int task) => Tasks.DispatchTriggerEvent(new PBEventTrigger { event_code = e, relate_id = task, amount = 1 });

        // A step is paid, waits for its story, waits for the player's confirmation, then completes: the quest's progress
        // reward completes the milestone's step (its coins), the follow-up begins from it. Events out of turn change nothing;
        // a reload while the story runs refunds the step's price; a step without the stars is refused.
        [Fact]
        public void QuestStepsPassTheirStatesInTurnAndPayTheirRewards()
        {
            try
            {
                QuestTests.Town(1);
                Trigger(ETriggerEvent.Event_SubTaskCompleted, 2001);
                Trigger(ETriggerEvent.Event_TaskConfirmReward, 2001);
                Assert.Equal(ETaskStepState.Step_Began, QuestTests.Record(2001).current_step.step_state);

                Assert.True(Tasks.OpenTaskSubMission(2001));
                Assert.Equal(0, Stars);
                var record = QuestTests.Record(2001);
                Assert.Equal(ETaskStepState.Step_WaitSubTask, record.current_step.step_state);
                Assert.Equal(1, record.current_step.spent_money);
                Trigger(ETriggerEvent.Event_TaskConfirmReward, 2001);
                Assert.Equal(ETaskStepState.Step_WaitSubTask, record.current_step.step_state);

                var reloaded = new PlayerTask(ProtoBuf.Serializer.DeepClone(record));
                Assert.Equal(ETaskStepState.Step_Began, reloaded.m_Data.current_step.step_state);
                Assert.Equal(1, Stars);
                LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Task, -1, SelbeRix.BI.eBITokenActionSource.Other);

                // The story's end (TaskEventManager's finish event: task, action).
                ClientEventManager.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Task_Finish, true, 0, 2001, 101);
                Assert.True(Host.Program.Run(() => record.current_step.step_state == ETaskStepState.Step_ConfirmReward, 5));
                Assert.True(Tasks.JudgeTaskComplete(2001));
                Assert.Null(Tasks.GetPlayerTask(2002));

                int coins = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                Trigger(ETriggerEvent.Event_TaskConfirmReward, 2001);
                Assert.Equal(ETaskXState.TS_Completed, record.task_state);
                Assert.Equal(1, QuestTests.Record(1000).done_step);
                Assert.Equal(coins + 100, LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal(2001, Tasks.m_LastFinishedQuestId);
                var next = QuestTests.Record(2002);
                Assert.Equal(ETaskXState.TS_Began, next.task_state);
                Assert.Equal(new[] { 2001 }, next.done_pre_task);

                Assert.False(Tasks.OpenTaskSubMission(2002));
                Assert.Equal(ETaskStepState.Step_Began, next.current_step.step_state);
                Assert.Equal(0, next.current_step.spent_money);
            }
            finally
            {
                QuestTests.Leave();
            }
        }

        const string Story = "{\"root\": {\"type\": \"PersistentSequence\", \"children\": [{\"type\": \"Delay\", \"_time\": 1}, "
            + "{\"type\": \"PersistentParallel\", \"children\": [{\"type\": \"Delay\", \"_time\": 1}, {\"type\": \"Delay\", \"_time\": 0.2}]}]}}";

        static BehaviorTree Tree(PBTaskEventRecord saved = null)
        {
            var bt = new GameObject("story").AddComponent<BehaviorTree>();
            bt.StartWhenEnabled = false;
            bt.tree = Story;
            if (saved != null) ((IPersistentNode)bt.GetBehaviorSource().RootTask).DeSerialize(ProtoBuf.Serializer.DeepClone(saved));
            bt.EnableBehavior();
            return bt;
        }

        // A story saved after its first delay and its parallel's short delay resumes with only the parallel's long delay:
        // both composites skip the steps the record marks done.
        [Fact]
        public void PersistentSequenceAndParallelSkipTheSavedSteps()
        {
            Headless.Reset();
            try
            {
                var first = Tree();
                Headless.Step(42);
                var saved = new PBTaskEventRecord();
                ((IPersistentNode)first.GetBehaviorSource().RootTask).Serialize(saved);
                Assert.Equal(new[] { (int)eNodeSavedStatus.End, (int)eNodeSavedStatus.InActive, (int)eNodeSavedStatus.End }, saved.evt_node_state);
                Object.Destroy(first.gameObject);

                var resumed = Tree(saved);
                var fresh = Tree();
                Headless.Step(36);
                Assert.Equal(TaskStatus.Success, resumed.ExecutionStatus);
                Assert.Equal(TaskStatus.Running, fresh.ExecutionStatus);
            }
            finally
            {
                Headless.Reset();
            }
        }

        // A quest's export: the ids its NextTasks lead to; a link to a node that is no task (an option selector) is skipped.
        [Fact]
        public void QuestExportSkipsNextLinksToOtherNodes()
        {
            var graph = ScriptableObject.CreateInstance<TaskLogic.DialogRefGraph>();
            var quest = graph.AddNode<TaskLogic.QuestNode>();
            quest.CreateDataNode(2001);
            var next = graph.AddNode<TaskLogic.QuestNode>();
            next.CreateDataNode(2002);
            quest.GetOutputPort("NextTasks").Connect(graph.AddNode<TaskLogic.OptionSelectNode>().GetInputPort("m_ActivePoint"));
            quest.GetOutputPort("NextTasks").Connect(next.GetInputPort(TaskLogic.TaskNode.ACTIVE_POINT_NAME));
            Assert.Equal(new[] { 2002 }, quest.SaveToPB().next_task_id);
        }

        // Skip runs to the option step and stops there; the second option's line follows, the first option's is passed over,
        // and the shared last line ends the conversation, which ends the story's Conversation step.
        [Fact]
        public void ConversationFollowsTheChosenOption()
        {
            try
            {
                QuestTests.StartFirstQuest();
                QuestTests.Click(QuestTests.Talk + "skip");
                Assert.True(Host.Program.Run(() => GameObject.Find(QuestTests.Talk + "options") != null, 60));
                Assert.Equal("What can I do?", QuestTests.Text(QuestTests.Talk + "options/option2/Text"));
                QuestTests.Click(QuestTests.Talk + "options/option2");
                Assert.True(Host.Program.Run(() => QuestTests.Text(QuestTests.Talk + "actors/actor1/box/words") == "Clear the rubble, then we build.", 100));
                QuestTests.Click(QuestTests.Talk + "next");
                Assert.True(Host.Program.Run(() => QuestTests.Text(QuestTests.Talk + "actors/actor1/box/words") == "Let me show you the square.", 100));
                QuestTests.TalkOn();
                Assert.Null(GameObject.Find(QuestTests.Talk + "next"));
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas3/p_celebratePanel") != null, 600));
            }
            finally
            {
                QuestTests.Leave();
            }
        }
    }
}
