/*
 * Loads every task sheet once from the all_task XML resource and serves the sheets by task id to
 * the task classes. InitLogic must run before any lookup, because it builds the map from the
 * milestone, quest and story lists.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRix.Data;
using SelbeRix.Config;

namespace SelbeRix
{
	public class TaskManager : LogicSingleton<TaskManager>
	{
        PBTaskSheetLib m_TaskSheetLib;

        private Dictionary<int, PBTaskSheet> m_TaskSheetsMap;

        public override void InitLogic()
        {
            Object obj = Resources.Load("xml/tasks/all_task");
            string objStr = obj.ToString();
            m_TaskSheetLib = ProtoBufUtility.LoadPbFromXmlString<PBTaskSheetLib>(objStr);
            m_TaskSheetsMap = new Dictionary<int, PBTaskSheet>();
            foreach (PBTaskSheet taskSheet in m_TaskSheetLib.milestones)
            {
                // Ids must be unique across all three lists, because Dictionary.Add throws on a
                // repeat; a repeated milestone id is logged before that happens.
                if (m_TaskSheetsMap.ContainsKey(taskSheet.task_id))
                    DebugWrapper.GetInstance().LogError(taskSheet.task_id);
                m_TaskSheetsMap.Add(taskSheet.task_id, taskSheet);
            }
            foreach (PBTaskSheet taskSheet in m_TaskSheetLib.quests)
            {
                m_TaskSheetsMap.Add(taskSheet.task_id, taskSheet);
            }
            foreach (PBTaskSheet taskSheet in m_TaskSheetLib.stories)
            {
                m_TaskSheetsMap.Add(taskSheet.task_id, taskSheet);
            }
        }        

        /// <summary>
        /// Logs a warning and returns null for an unknown id.
        /// </summary>
        public PBTaskSheet GetTaskSheet(int taskId)
        {
            PBTaskSheet sheet;
            if (!m_TaskSheetsMap.TryGetValue(taskId, out sheet))
            {
                Debug.LogWarningFormat("Task sheet not exit. Id {0}.", taskId);
            }
            return sheet;
        }

        /// <summary>
        /// Returns a fresh TS_Actived task for the sheet, or null for an unknown id without
        /// logging.
        /// </summary>
        public PlayerTask GetNewTask(int taskId)
        {
            PBTaskSheet taskSheet;
            if( !m_TaskSheetsMap.TryGetValue(taskId, out taskSheet) )
            {
                return null;
            }
            return new PlayerTask(taskSheet);
        }
    }
}
