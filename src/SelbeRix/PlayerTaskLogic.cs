/*
 * Holds every task of the player keyed by task id and routes trigger events, activations and
 * quest-list requests to them. OnLoadData rebuilds the map from saved milestone and quest records,
 * and AvtiveTask creates missing tasks from their sheets and files each record into the matching
 * task_data list. DispatchTriggerEvent delivers an event to a single task or to all of them.
 * m_StopAutoRun and m_SavedTaskId work as a pair: AvtiveTask switches auto-run off on a shared
 * sheet and remembers that, and OpenTaskSubMission with resumeAuto switches it back on.
 */
using System.Linq;
using System.Collections.Generic;
using SelbeRix.Data;
using SelbeRix.GameProtocol;
using SelbeRix.Common.ClientEvents;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using NetManagertoLua;

namespace SelbeRix
{
    public class PlayerTaskLogic : PlayerLogicBase
    {
        /// <summary>
        /// The saved task data; the records in its lists are the same objects the PlayerTask
        /// instances change.
        /// </summary>
        PBPlayerTaskData m_TaskData;
        /// <summary>
        /// Milestones and quests share one key space, so a repeated id across them makes Add throw
        /// during load.
        /// </summary>
        Dictionary<int, PlayerTask> m_TaskMap;
        public bool m_FinishStep = false;
        /// <summary>
        /// -1 means no task's auto-run is currently suspended.
        /// </summary>
        public int m_SavedTaskId = -1;
        /// <summary>
        /// While set, tasks activated through AvtiveTask have auto_run cleared on their sheet.
        /// </summary>
        public bool m_StopAutoRun = false;
        public bool m_TriggerAutoFinishing = false;
        /// <summary>
        /// Written by PlayerTask when a task completes; it stays -1 until then.
        /// </summary>
        public int m_LastFinishedQuestId = -1;
        

        /// <summary>
        /// Records are wrapped rather than copied, so each PlayerTask writes straight into
        /// task_data.
        /// </summary>
        protected override void OnLoadData()
        {
            if (m_PlayerData.task_data == null)
            {
                m_PlayerData.task_data = new PBPlayerTaskData();
            }

            m_TaskData = m_PlayerData.task_data;

            m_TaskMap = new Dictionary<int, PlayerTask>();
            foreach(PBTaskRecord record in m_PlayerData.task_data.milestones)
            {
                m_TaskMap.Add(record.task_id, new PlayerTask(record));
            }
            foreach(PBTaskRecord record in m_PlayerData.task_data.quests)
            {
                m_TaskMap.Add(record.task_id, new PlayerTask(record));
            }
        }

        /// <summary>
        /// Returns the id of an unfinished top-level task (parent_task_id 0); if several match, the
        /// one enumerated last wins, and -1 is returned when none does.
        /// </summary>
        public int GetCurMilestoneId()
        {
            int id = -1;
            foreach(var task in m_TaskMap)
            {
                if(task.Value.m_Data.parent_task_id == 0 && task.Value.m_Data.task_state != ETaskXState.TS_Completed)
                {
                    id = task.Value.m_Data.task_id;
                }
            }
            return id;
        }

        /// <summary>
        /// Completed children of the current top-level task add the reward_num of each step that
        /// pays parent progress, either directly or through the task-level reward_type, and running
        /// children add their current count. For example, one completed child paying 2 and 3 plus a
        /// running child at 4 gives 9. Returns 0 when no top-level task is open.
        /// </summary>
        public int GetCurMilestoneEventCount()
        {
            int curId1 = 0;
            int num = 0;
            foreach (var task in m_TaskMap)
            {
                if (task.Value.m_Data.parent_task_id == 0 && task.Value.m_Data.task_state != ETaskXState.TS_Completed)
                {
                    curId1 = task.Value.m_Data.task_id;
                }
            }
            if (curId1 !=0)
            {
                foreach (var task in m_TaskMap)
                {
                    if (task.Value.m_Data.parent_task_id == curId1 && task.Value.m_Data.task_state == ETaskXState.TS_Completed)
                    {
                        for (int i = 0; i < task.Value.m_TaskSheet.sub_steps.Count; i++)
                        {
                            if ((task.Value.m_TaskSheet.reward_type == EItemType.Item_ParentProgress
                                        && task.Value.m_TaskSheet.sub_steps[i].reward_type == EItemType.Item_None)
                                    || (task.Value.m_TaskSheet.reward_type == EItemType.Item_None
                                        && task.Value.m_TaskSheet.sub_steps[i].reward_type == EItemType.Item_ParentProgress))
                                num += task.Value.m_TaskSheet.sub_steps[i].reward_num;

                        }
                    }
                    else if (task.Value.m_Data.parent_task_id == curId1 && task.Value.m_Data.task_state == ETaskXState.TS_Began)
                    {
                        num += task.Value.m_Data.current_step.event_count;
                    }
                }
            }
            
            return num;
        }

        public PBTaskRecord GetTaskRecord(int taskId)
        {
            PlayerTask t = GetPlayerTask(taskId);
            if (t == null)
            {
                DebugWrapper.GetInstance().LogWarning("null task");
                return null;
            }
            return t.GetData();
        }

        /// <summary>
        /// A task also counts as complete while it waits for reward confirmation; unknown ids give
        /// false.
        /// </summary>
        public bool JudgeTaskComplete(int taskId)
        {
            PBTaskRecord taskRecord = GetTaskRecord(taskId);
            if(taskRecord != null)
            {
                if(taskRecord.task_state == ETaskXState.TS_Completed 
                    || taskRecord.current_step.step_state == ETaskStepState.Step_ConfirmReward)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null before OnLoadData has built the map, or for an unknown id.
        /// </summary>
        public PlayerTask GetPlayerTask(int taskId)
        {
            if (m_TaskMap == null)
                return null;

            if (!m_TaskMap.ContainsKey(taskId))
                return null;
            return m_TaskMap[taskId];
        }

        protected override void RegisterMessages()
        {
            MsgRegister<PBQuestListRequest>(EMessageId.MSG_QuestList_Request, OnQuestListRequest);
            MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(GameEventID.E_Task_SubTaskFinished, SubTaskCompleted);
        }

        /// <summary>
        /// Turns the client event into Event_SubTaskCompleted addressed to the task id in parameter
        /// 0, which moves that task out of Step_WaitSubTask.
        /// </summary>
        public void SubTaskCompleted(ClientEvent eve)
        {
            int id = eve.GetParameter<int>(0);

            PBEventTrigger trigger = new PBEventTrigger();
            trigger.relate_id = id;
            trigger.amount = 1;
            trigger.event_code = ETriggerEvent.Event_SubTaskCompleted;
            DispatchTriggerEvent(trigger);
        }

        /// <summary>
        /// Completed tasks are collected first because re-activating their follow-ups can add tasks
        /// to m_TaskMap, which would break an enumeration in progress. Only the first began
        /// auto-run task found is triggered, and then true is returned.
        /// </summary>
        public bool CheckAutoRunningTask()
        {
            List<PlayerTask> completedTasks = new List<PlayerTask>();
            foreach (var task in m_TaskMap)
            {
                PlayerTask task1 = task.Value;
                if(!task1.IsState(ETaskXState.TS_Completed))
                    continue;

                completedTasks.Add(task1);
            }

            foreach(PlayerTask task in completedTasks)
            {
                task.ReactivateFollowTask();
            }

            foreach (var task in m_TaskMap)
            {
                PlayerTask task1 = task.Value;
                if(!task1.IsState(ETaskXState.TS_Began))
                    continue;

                if(task1.NeedAutoRunning())
                {
                    task1.TriggerCurrentStep();
                    return true;
                }
            }

            return false;
        }

        public void OnQuestListRequest(PBQuestListRequest request, EMessageCode code)
        {
            NoticeQuestList();
        }

        /// <summary>
        /// The milestone sent is the last one in TS_Began, or else the last milestone overall; at
        /// least one milestone record is needed, since Last throws on an empty list.
        /// </summary>
        public void NoticeQuestList()
        {
            PBQuestListResponse response = new PBQuestListResponse();
            List<PBTaskRecord> mils = m_PlayerData.task_data.milestones;

            //找出当前里程碑
            foreach (PBTaskRecord record in mils)
            {
                if (record.task_state == ETaskXState.TS_Began)
                {
                    response.milstone = record;
                }
            }
            //如果都完成了，就找最后一个里程碑
            if(response.milstone == null)
            {                
                response.milstone = mils.Last();
            }

            for(int i = 0; i < m_PlayerData.task_data.quests.Count; ++i)
            {
                PBTaskRecord task = m_PlayerData.task_data.quests[i];
                if(task.task_state != ETaskXState.TS_Began)
                    continue;
                
                response.active_quests.Add(task);
            }

            DoSendMessage(EMessageId.MSG_QuestList_Response, response);
        }

        protected override void OnSaveData()
        {

        }

        public void DispatchTriggerEvent(PBEventTrigger trigger)
        {
            // relate_id 0 reaches every task; any other id reaches only that task and is dropped
            // when unknown.
            if(trigger.relate_id == 0)
            {
                //不携带任何特定任务的情况下，遍历匹配所有任务
                foreach (var task in m_TaskMap)
                {
                    task.Value.OnTriggerEvent(trigger);
                }
            }
            else
            {
                PlayerTask task;
                if(m_TaskMap.TryGetValue(trigger.relate_id, out task) )
                {
                    task.OnTriggerEvent(trigger);
                }
            }

        }

        /// <summary>
        /// A new task's record is filed into quests, milestones or achievements according to its
        /// type. While m_StopAutoRun is set, auto_run is cleared on the sheet shared with
        /// TaskManager, and the task id is saved until OpenTaskSubMission restores the flag.
        /// </summary>
        public void AvtiveTask(int taskId, int taskFrom, bool silent = false, bool resume = false)
        {
            PlayerTask task;

            if(!m_TaskMap.TryGetValue(taskId, out task))
            {
                task = LogicSingleton<TaskManager>.GetInstance().GetNewTask(taskId);
                m_TaskMap[taskId] = task;
                switch(task.GetTaskType())
                {
                    case ETaskType.Task_Quest:
                        m_TaskData.quests.Add(task.GetData());
                        break;

                    case ETaskType.Task_Milestone:
                        m_TaskData.milestones.Add(task.GetData());
                        break;

                    case ETaskType.Task_Achievement:
                        m_TaskData.achievements.Add(task.GetData());
                        break;
                    default:
                        break;
                }
            }

            if( m_StopAutoRun && task.m_TaskSheet.auto_run )
            {
                task.m_TaskSheet.auto_run = false;
                m_SavedTaskId = taskId;
            }
            task.ActiveFrom(taskFrom, silent);

        }
        /// <summary>
        /// With resumeAuto, auto_run is first turned back on for this task's sheet and the saved id
        /// is cleared; the call fails when nothing was saved or the task has not begun.
        /// </summary>
        public bool OpenTaskSubMission(int taskId, bool resumeAuto = false)
        {            
            PlayerTask task = GetPlayerTask(taskId);
            if(task == null) return false;
            if (resumeAuto)
            {
                if ( m_SavedTaskId != -1)
                {                
                    task.m_TaskSheet.auto_run = true;
                    m_SavedTaskId = -1;
                    if (task.m_Data.task_state != ETaskXState.TS_Began) return false;               
                }
                else
                {
                    return false;
                }
            }

            return task.RunCurrentStepSubMisson();
        }
        
        /// <summary>
        /// Returns a new list, so changing it does not touch the map.
        /// </summary>
        public List<PlayerTask> GetCurBeganTasks()
        {
            List<PlayerTask> beganTasks = new List<PlayerTask>();
            foreach (var task in m_TaskMap)
            {
                PlayerTask task1 = task.Value;
                if (!task1.IsState(ETaskXState.TS_Began)) continue;

                beganTasks.Add(task1);
            }
            return beganTasks;
        }

    }
}
