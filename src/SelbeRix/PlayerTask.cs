/*
 * Tracks one player's progress through a configured task, pairing a saved PBTaskRecord with its
 * PBTaskSheet and moving it through activation, steps and completion. A task starts in TS_Actived,
 * either fresh from a sheet or restored by LoadData. ActiveFrom begins the task once enough source
 * tasks have activated it, and then opens step 0. Trigger events then reach OnTriggerEvent, which
 * moves the current step from Step_Began through the optional Step_WaitSubTask and
 * Step_ConfirmReward states to completion. OnCurrentStepComplete grants the reward, and
 * TryOpenStep either opens the next step or completes the task and activates its successors.
 * m_CurrentStepSheet is kept at the sheet entry for done_step, and most calls reach other tasks
 * through the singleton task logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Data;
using SelbeRix.GameProtocol;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using NetManagertoLua;

namespace SelbeRix
{
    public class PlayerTask
    {
        /// <summary>
        /// The live record; the task logic stores this same object in the player's task_data lists,
        /// so every change made here is visible through those lists.
        /// </summary>
        public PBTaskRecord m_Data;
        /// <summary>
        /// Config looked up by task_id and shared with TaskManager's map, so writes such as
        /// auto_run affect every user of that sheet.
        /// </summary>
        public PBTaskSheet m_TaskSheet;

        /// <summary>
        /// Sheet of the step at index done_step; it is null before the first StartStep, between a
        /// step completing and the next opening, and when done_step is outside sub_steps.
        /// </summary>
        PBTaskStep m_CurrentStepSheet;


        /// <summary>
        /// If LoadData fails because the sheet is missing or has no step list, m_Data is left
        /// unassigned.
        /// </summary>
        public PlayerTask(PBTaskRecord pb)
        {
            LoadData(pb);        
        }

        /// <summary>
        /// A fresh task has no activations counted and no step started, so ActiveFrom must begin it
        /// before OnTriggerEvent will react to anything.
        /// </summary>
        public PlayerTask(PBTaskSheet sheet)
        {
            m_TaskSheet = sheet;
            m_Data = new PBTaskRecord();
            m_Data.done_pre_task = new List<int>();
            m_Data.task_id = sheet.task_id;
            m_Data.done_step = 0;
            m_Data.parent_task_id = sheet.parent_task_id;
            m_Data.task_state = ETaskXState.TS_Actived;
            m_Data.active_count = 0;
            // Derived from the sheet; for example, 3 sub_steps give total_step 3.
            m_Data.total_step = sheet.sub_steps.Count;
            m_Data.current_step = new PBTaskStepRecord();            
        }

        /// <summary>
        /// Binds a saved record to its sheet and resets transient step state; returns false only
        /// when the sheet or its step list is missing.
        /// </summary>
        bool LoadData(PBTaskRecord data)
        {
            m_TaskSheet = LogicSingleton<TaskManager>.GetInstance().GetTaskSheet(data.task_id);
            if(m_TaskSheet == null)
                return false;
            if(m_TaskSheet.sub_steps == null)
                return false;
            
            m_Data = data;
            // A completed task is forced to done_step = total_step, so the range check below
            // treats it as having no open step.
            if(IsState(ETaskXState.TS_Completed))
            {
                m_Data.done_step = m_Data.total_step;
            }

            // An index outside sub_steps means no step is open: done_step 3 with 3 steps leaves
            // both current_step and the step sheet null, and the load still counts as successful.
            if(m_Data.done_step < 0 || m_Data.done_step >= m_TaskSheet.sub_steps.Count)
            {
                DebugWrapper.GetInstance().LogFormat("done steps {0}", JsonUtility.ToJson(m_Data));
                m_Data.current_step = null;
                m_CurrentStepSheet = null;
                return true;
            }

            m_CurrentStepSheet = m_TaskSheet.sub_steps[m_Data.done_step];
            if(m_Data.current_step == null)
            {
                m_Data.current_step = new PBTaskStepRecord();
            }

            PBTaskStepRecord step_record = m_Data.current_step;
            // A step saved while waiting for its sub task gets its charge refunded and goes back
            // to Step_Began, so the sub mission has to be started and paid for again.
            if (step_record.step_state == ETaskStepState.Step_WaitSubTask)
            {
                if (step_record.spent_money != 0)
                {
                    // The refund uses the same currency type that RunCurrentStepSubMisson charges
                    // for this step index.
                    SelbeRix.Config.ECurrencyXType type = m_TaskSheet.GetStepSpendType(m_Data.done_step);
                    LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(type, 
                        step_record.spent_money, eBITokenActionSource.BeginQuest);
                    step_record.spent_money = 0;                                
                    // The count is cleared along with the refund, because the charged trigger had
                    // added the same amount to it.
                    step_record.event_count = 0;
                }
                step_record.step_state = ETaskStepState.Step_Began;

            }
            return true;
        }


        /// <summary>
        /// Returns the live record rather than a copy.
        /// </summary>
        public PBTaskRecord GetData()
        {
            return m_Data;
        }

        /// <summary>
        /// Auto-run tasks trigger each newly opened step themselves; the flag is read from the
        /// shared sheet, so the task logic can switch it at runtime.
        /// </summary>
        public bool NeedAutoRunning()
        {
            if(m_TaskSheet == null)
                return false;
            return m_TaskSheet.auto_run;
        }

        public void TriggerCurrentStep()
        {
            DebugWrapper.GetInstance().LogFormat("Triggrt current step {0}-{1}", m_Data.task_id, m_Data.done_step);
            // Replays the step's event code with the stored count as amount, addressed to this
            // task only; current_step must be non-null.
            PushTriggerEvent(m_Data.current_step.event_code, m_Data.task_id, m_Data.current_step.event_count);
        }

        /// <summary>
        /// The task logic delivers the trigger to every task when relateId is 0, or to that one
        /// task otherwise.
        /// </summary>
        public void PushTriggerEvent(ETriggerEvent ETriggerEventCode, int relateId = 0, int amount = 1)
        {
            PBEventTrigger trigger = new PBEventTrigger();
            trigger.event_code = ETriggerEventCode;
            trigger.relate_id = relateId;
            trigger.amount = amount;
            LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.DispatchTriggerEvent(trigger);
        }

        public bool IsState(ETaskXState taskState)
        {
            return m_Data.task_state == taskState;
        }

        void SetState(ETaskXState taskState)
        {
            m_Data.task_state = taskState;
        }

        public ETaskType GetTaskType()
        {
            // A missing sheet is treated as a milestone.
            return m_TaskSheet == null ? ETaskType.Task_Milestone : m_TaskSheet.task_type;
        }

        /// <summary>
        /// Counts one activation and, once active_num is reached, begins the task, activates its
        /// open_task_id list and opens step 0; returns true only on the call that begins it.
        /// </summary>
        public bool ActiveFrom(int taskFrom, bool silent = false)
        {
            PBTaskSheet sheet = LogicSingleton<TaskManager>.GetInstance().GetTaskSheet(m_Data.task_id);
            if(sheet == null)
                return false;

            if(!IsState(ETaskXState.TS_Actived))
            {
                return false;
            }

            // A positive source that was already counted is ignored, so repeated activation from
            // the same task counts once; taskFrom 0 is never deduplicated.
            if (taskFrom > 0)
            {
                foreach (int id in m_Data.done_pre_task)
                {
                    if (taskFrom == id)
                    {
                        return false;
                    }
                }
            }

            m_Data.active_count ++;
            m_Data.done_pre_task.Add(taskFrom);
            // Example: with active_num 2, the first activation leaves active_count at 1 and
            // returns false; a second from another source reaches 2 and the task begins.
            if(m_Data.active_count < sheet.active_num)
            {
                return false;
            }

            SetState(ETaskXState.TS_Began);

            // Dependent tasks are activated before step 0 opens, so they are already active if
            // auto-run triggers the first step at once; silent is passed on so a silent activation
            // triggers nothing.
            if(m_TaskSheet.open_task_id != null)
            {
                foreach (int id in m_TaskSheet.open_task_id)
                {
                    LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.AvtiveTask(id, m_Data.task_id, silent);
                }
            }

            TryOpenStep(0, silent);

            return true;
        }

        /// <summary>
        /// Events are ignored until the task has begun. After that, Step_Began counts events that
        /// match its code, Step_WaitSubTask waits for Event_SubTaskCompleted and Step_ConfirmReward
        /// waits for Event_TaskConfirmReward.
        /// </summary>
        public void OnTriggerEvent(PBEventTrigger trigger)
        {
            PBTaskSheet sheet = LogicSingleton<TaskManager>.GetInstance().GetTaskSheet(m_Data.task_id);
            if (sheet == null)
                return;

            if (!IsState(ETaskXState.TS_Began))
            {
                return;
            }

            PBTaskStepRecord step_record = m_Data.current_step;
            if (step_record.step_state == ETaskStepState.Step_Began)
            {
                if (trigger.event_code != step_record.event_code)
                {
                    return;
                }
                //任务执行内容计数
                step_record.event_count += trigger.amount;
                // Example: event_num 5, count 3 and trigger amount 4 give event_count 7 and
                // excessNum 2; the step completes and the surplus 2 are pushed back to count
                // toward the next step.
                int excessNum = step_record.event_count - m_CurrentStepSheet.event_num;


                if (excessNum < 0)
                {
                    //积累数量没达到当前任务执行内容数量
                    return;
                }

                //积累数量达到当前任务执行内容数量
                if (m_CurrentStepSheet.sub_task_id != 0)
                {
                    // With a sub task, the step only moves to waiting and the scene action starts;
                    // completion comes later from Event_SubTaskCompleted, and excess count is not
                    // carried forward on this path.
                    step_record.step_state = ETaskStepState.Step_WaitSubTask;
                    //执行子任务
                    int subTaskId = m_CurrentStepSheet.sub_task_id;
                    RunSceneBehavior(subTaskId);
                }
                else
                {
                    OnCurrentStepComplete();
                    // The quest list is resent after completion so listeners see the new step and
                    // state.
                    LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.NoticeQuestList();
                    //积累数量达到当前任务执行内容数量，但超过需求数量
                    if (excessNum > 0)
                    {
                        // The re-push is addressed to this task only, so other tasks that already
                        // received the event do not count it again.
                        PushTriggerEvent(trigger.event_code, m_Data.task_id, excessNum);
                    }
                }
            }
            else if (step_record.step_state == ETaskStepState.Step_WaitSubTask)
            {
                if (trigger.event_code != ETriggerEvent.Event_SubTaskCompleted)
                {
                    return;
                }

                // Computed before OnCurrentStepComplete, which increments done_step.
                bool lastStep = (m_Data.done_step + 1) >= m_TaskSheet.sub_steps.Count;
                // Auto-run tasks skip reward confirmation and complete the step immediately; other
                // tasks wait in Step_ConfirmReward until Event_TaskConfirmReward arrives.
                if (m_TaskSheet.auto_run)
                {
                    OnCurrentStepComplete();
                }
                else
                {
                    //子任务执行完成,进入等待任务完成信号
                    step_record.step_state = ETaskStepState.Step_ConfirmReward;
                    // A chest-reward task marks the player as holding a chest while the reward
                    // awaits confirmation.
                    if (m_TaskSheet.m_bRewardChest)
                    {
                        LogicSingleton<PlayerLogic>.GetInstance().PlayerData.has_chest = true;
                        MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Activity_Update, true);
                    }
                }

                // On the last step, next tasks whose own sheets are auto-run are activated now,
                // before any confirmation; ActiveFrom ignores the repeat activation from
                // TryOpenStep for a positive task id, since this id is already in their
                // done_pre_task.
                if (lastStep)
                {
                    foreach(int next_id in m_TaskSheet.next_task_id)
                    {
                        PBTaskSheet sheet1 = LogicSingleton<TaskManager>.GetInstance().GetTaskSheet(next_id);
                        //最后一支完成时主动开启下一只
                        if (!sheet1.auto_run) continue;
                        LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.AvtiveTask(next_id, m_Data.task_id);
                    }
                }
            }
            else if (step_record.step_state == ETaskStepState.Step_ConfirmReward)
            {
                if (trigger.event_code != ETriggerEvent.Event_TaskConfirmReward)
                {
                    return;
                }
                OnCurrentStepComplete();
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.NoticeQuestList();
            }
        }

        /// <summary>
        /// The reward falls back to the task's reward_type when the step's type is Item_None, and
        /// to the step's reward_num when unit_num is 0, before it is granted.
        /// </summary>
        PBPackedItem RewardCurrentStep()
        {
            PBPackedItem reward = m_CurrentStepSheet.reward;
            reward.item_type = m_CurrentStepSheet.reward_type;
            if(reward.item_type == EItemType.Item_None)
            {
                reward.item_type = m_TaskSheet.reward_type;
            }

            if(reward.unit_num == 0)
            {
                reward.unit_num = m_CurrentStepSheet.reward_num;
            }            
            
            DebugWrapper.GetInstance().LogFormat("》》》》》》》》》》》 task{0} step{1} reward{2}",
             m_Data.task_id, m_Data.done_step, JsonUtility.ToJson(reward));
            
            // A parent-progress reward adds nothing to the inventory. It adds unit_num progress to
            // the parent task's counter, then sends the parent a confirm-reward event, which
            // completes the parent's step if that step is waiting in Step_ConfirmReward.
            if(reward.item_type == EItemType.Item_ParentProgress)
            {
                PushTriggerEvent(ETriggerEvent.Event_TaskProgressPoint, m_TaskSheet.parent_task_id, reward.unit_num);
                PushTriggerEvent(ETriggerEvent.Event_TaskConfirmReward, m_TaskSheet.parent_task_id);
            }
            else
            {
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddPackedItem(reward);
            }

            // Booster tasks grant two boosters from the task sheet on each step completion, log
            // both, and clear the player's chest flag.
            if (m_TaskSheet.m_bRewardBoosters)
            {
                PBPackedItem rewardPackedItem1 = new PBPackedItem();
                rewardPackedItem1.item_type = EItemType.Item_Booster;
                rewardPackedItem1.item_sheet_id = m_TaskSheet.m_BoosterId1;
                rewardPackedItem1.unit_num = m_TaskSheet.m_BoosterCount1;

                PBPackedItem rewardPackedItem2 = new PBPackedItem();
                rewardPackedItem2.item_type = EItemType.Item_Booster;
                rewardPackedItem2.item_sheet_id = m_TaskSheet.m_BoosterId2;
                rewardPackedItem2.unit_num = m_TaskSheet.m_BoosterCount2;

                MonoBehaviourSingleton<BIManager>.instance
                    .LogAcquireBoosters(EBIAcquireBoosterDetail.FinishTask, (uint)m_TaskSheet.m_BoosterId1, (uint)m_TaskSheet.m_BoosterCount1);
                MonoBehaviourSingleton<BIManager>.instance
                    .LogAcquireBoosters(EBIAcquireBoosterDetail.FinishTask, (uint)m_TaskSheet.m_BoosterId2, (uint)m_TaskSheet.m_BoosterCount2);

                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddPackedItem(rewardPackedItem1);
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddPackedItem(rewardPackedItem2);
                LogicSingleton<PlayerLogic>.GetInstance().PlayerData.has_chest = false;
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Activity_Update, true);
                MonoBehaviourSingleton<BIManager>.instance.LogChest();
            }

            return reward;
        }

        /// <summary>
        /// Moves to step nextStep and resets its counter; an event code of 0 on the step falls back
        /// to the task-level code. Returns false past the last step, which TryOpenStep reads as
        /// task completion.
        /// </summary>
        public bool StartStep(int nextStep)
        {                       
            if(nextStep >= m_TaskSheet.sub_steps.Count)
                return false;
            
            m_Data.done_step = nextStep;
            m_CurrentStepSheet = m_TaskSheet.sub_steps[nextStep];
            m_Data.current_step.step_state = ETaskStepState.Step_Began;
            m_Data.current_step.event_code = (m_CurrentStepSheet.event_code == 0) ? m_TaskSheet.event_code : m_CurrentStepSheet.event_code;
            m_Data.current_step.event_count = 0;

            return true;
        }

        /// <summary>
        /// Sends MSG_QuestReward_Notice with the reward and the whole record before advancing;
        /// spent_money is cleared so a later load does not refund a finished step.
        /// </summary>
        void OnCurrentStepComplete()
        {
            PBTaskStepRecord step_record = m_Data.current_step;
            step_record.step_state = ETaskStepState.Step_Completed;
            step_record.spent_money = 0;
            PBPackedItem reward = RewardCurrentStep();

            PBQuestRewardNotice notice = new PBQuestRewardNotice();
            notice.reward = reward;
            notice.quest_record = m_Data;
            MonoBehaviourSingleton<GameMessageManager>.GetInstance()
                        .SendMessage(EMessageId.MSG_QuestReward_Notice, notice);

            m_CurrentStepSheet = null;

            //开启下一个步骤
            int nextStepIndex =  ++m_Data.done_step;
            // Example: finishing step 2 of 3 sets done_step to 3, StartStep(3) fails and the task
            // completes.
            TryOpenStep(nextStepIndex);
        }

        /// <summary>
        /// When no step exists at stepIndex, the task completes: it is logged, player data is
        /// flagged for upload, the task is recorded as the last finished quest, and each next task
        /// is activated with this task as the source.
        /// </summary>
        void TryOpenStep(int stepIndex, bool silent = false)
        {
            if (!StartStep(stepIndex))
            {
                SetState(ETaskXState.TS_Completed);
                MonoBehaviourSingleton<BIManager>.instance.LogQuest(m_Data.task_id, 0, 0);
                MonoBehaviourSingleton<GameManager>.instance.NeedUploadPlayerData = true;
                DebugWrapper.GetInstance().LogFormat("Task {0} Completed", m_Data.task_id);
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_LastFinishedQuestId = m_Data.task_id;
                foreach (int next_id in m_TaskSheet.next_task_id)
                {
                    LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.AvtiveTask(next_id, m_Data.task_id);
                }
            }
            else
            {
                if(NeedAutoRunning() && !silent)
                {
                    TriggerCurrentStep();
                }
            }
        }
        /// <summary>
        /// Re-sends activation to every open and next task with this task as the source; ActiveFrom
        /// ignores targets that have already begun or already counted this source. Returns false
        /// only when the sheet is missing.
        /// </summary>
        public bool ReactivateFollowTask()
        {
            if(m_TaskSheet == null)  return false;
            if(m_TaskSheet.open_task_id != null)
            foreach (int id in m_TaskSheet.open_task_id)
            {
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.AvtiveTask(id, m_Data.task_id);
            }

            foreach(int next_id in m_TaskSheet.next_task_id)
            {
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.AvtiveTask(next_id, m_Data.task_id);
            }

            return true;
        }

        /// <summary>
        /// Pays event_num units of the step's spend currency, then dispatches the same amount to
        /// this task, which fills a Step_Began counter with a matching code in one go. Returns
        /// false without charging when no step is open or the balance is short.
        /// </summary>
        public bool RunCurrentStepSubMisson()
        {
            if(m_CurrentStepSheet == null)
                return false;

            SelbeRix.Config.ECurrencyXType type = m_TaskSheet.GetStepSpendType(m_Data.done_step);
            ETriggerEvent subTaskEvent = (m_CurrentStepSheet.event_code == 0) ? m_TaskSheet.event_code : m_CurrentStepSheet.event_code;
            int eventNum = m_CurrentStepSheet.event_num;

            PlayerBalanceLogic balancer = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic;

            if( ! balancer.HasEnoughMoneyFor(type, eventNum) )
            {                
                return false;
            }

            balancer.AddMoney(type, -eventNum, eBITokenActionSource.BeginQuest);
            // spent_money accumulates what was paid so LoadData can refund it if the task is
            // reloaded while waiting.
            m_Data.current_step.spent_money += eventNum;


            PBEventTrigger trigger = new PBEventTrigger();
            trigger.event_code = subTaskEvent;
            trigger.amount = eventNum;
            trigger.relate_id = m_TaskSheet.task_id;
            LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.DispatchTriggerEvent(trigger);

            return true;
        }

        public void RunSceneBehavior(int behaviorTreeId)
        {
            // Asks the client to start the scene action, passing the task id and the behaviour id.
            UIPanelManager.PushClientEvent(GameEventID.E_Task_StartAction, true, new object[] { m_TaskSheet.task_id, behaviorTreeId });
        }

        /// <summary>
        /// Sums event_num over all steps, so steps of 10, 20 and 30 give 60; returns 0 when the
        /// sheet is missing.
        /// </summary>
        public int GetTotalSpendNum()
        {
            int num = 0;
            if(m_TaskSheet == null)  return 0;
            foreach (PBTaskStep taskStep in m_TaskSheet.sub_steps)
            {
                num += taskStep.event_num;
            }
            return num;
        }
    }
}
