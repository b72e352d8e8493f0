/*
 * Singleton that starts and tracks behavior trees for task events. Client event 4009, or a direct
 * StartAction call, launches a coroutine that loads the prefab TaskEvents/<actionId> from
 * Resources and instantiates its tree. The coroutine sets the taskId and actionId variables,
 * restores saved state for a persistent root task and enables the tree. Update polls the tracked
 * trees; a tree that succeeded reports task completion, is destroyed and is dropped from the
 * dictionary. On quit, the persistent root tasks of the trees still held are saved under the same
 * key. Init must be called before the event route works.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;
using NetManagertoLua;
using SelbeRix.Common.ClientEvents;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IxneLix.MetaGame
{
	public class TaskEventManager : MonoBehaviourSingleton<TaskEventManager>
	{
		private const bool _saved = true;

		private const int TaskEventId = 4009;

		/// <summary>
		/// Trees keyed by actionId, with at most one tree for each actionId.
		/// </summary>
		private Dictionary<int, BehaviorTree> _behaviors = new Dictionary<int, BehaviorTree>();

		public void Init()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(TaskEventId,
				StartAction);
		}

		private void Update()
		{
            // Iterates over a copy of the values, so entries can be removed inside the loop
            // without breaking enumeration of the dictionary.
            var keyValues = _behaviors.Values.ToArray();

			for (int i=0;i<keyValues.Length;++i)
			{
				var bt = keyValues[i];

				if (bt.ExecutionStatus == TaskStatus.Success)
				{
					SharedInt taskId = (SharedInt)bt.GetVariable("taskId");
					SharedInt actionId = (SharedInt)bt.GetVariable("actionId");

					object[] objects = new object[] { taskId.Value, actionId.Value };
					// A taskId of 0 suppresses the finish event, but the tree is still destroyed
					// and removed.
					if (taskId.Value != 0)
					{
						MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Task_Finish, true,
							0, objects);
					}

					Destroy(bt.gameObject);
					// Removed by the tree's own actionId variable, which is the same key it was
					// added under.
					_behaviors.Remove(actionId.Value);
				}
			}
		}

		public override void OnReleaseSingleton()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(TaskEventId,
				StartAction, true);
		}

		private void OnApplicationQuit()
		{
			foreach (var keyvalue in _behaviors)
			{
				var task = keyvalue.Value.GetBehaviorSource().RootTask;

				var pnode = task as BehaviorDesigner.Runtime.Tasks.IPersistentNode;
				if (pnode != null)
				{
					// Saved under the actionId key, which matches the Load in TriggerTaskEvent.
					QuestNodeData.Save(keyvalue.Key, pnode);
				}
			}
		}

		private IEnumerator TriggerTaskEvent(int taskId, int actionId, Behavior.BehaviorHandler start = null, Behavior.BehaviorHandler end = null)
		{
			DebugWrapper.GetInstance().Log("................................................" + taskId + " " + actionId);
			var behaviorName = string.Format("TaskEvents/{0}", actionId);
			// For example, actionId 12 loads the Resources path "TaskEvents/12".
			var loadRequest = Resources.LoadAsync<GameObject>(behaviorName);
			yield return loadRequest;

			if (!loadRequest.isDone)
			{
				DebugWrapper.GetInstance().LogErrorFormat("load failed {0}", behaviorName);
				yield break;
			}

			var obj = loadRequest.asset as GameObject;
			if (obj == null)
			{
				yield break;
			}

			// Instantiating the component clones its whole GameObject, and that clone is what gets
			// destroyed later.
			var bt = Instantiate(obj.GetComponent<BehaviorTree>());

			if (bt == null)
			{
				yield break;
			}

			// Automatic start is off, so the tree runs only once its variables and saved state are
			// in place and EnableBehavior is called.
			bt.StartWhenEnabled = false;
			bt.ResetValuesOnRestart = true;

			bt.SetVariable("taskId", new SharedInt { Value = taskId });
			bt.SetVariable("actionId", new SharedInt { Value = actionId });

			var rootTask = bt.GetBehaviorSource().RootTask;
			var pnode = rootTask as BehaviorDesigner.Runtime.Tasks.IPersistentNode;
			if (pnode != null)
			{
				yield return QuestNodeData.Load(actionId, pnode);
			}

			// Checked after the yields above, because another load for the same actionId may have
			// finished in the meantime; the later tree is discarded.
			if (_behaviors.ContainsKey(actionId))
			{
				Destroy(bt.gameObject);
				yield break;
			}

			bt.EnableBehavior();

			if (start != null)
			{
				bt.OnBehaviorStart += start;
			}

			if (end != null)
			{
				bt.OnBehaviorEnd += end;
			}

			// Added only after loading completes; a tree for an actionId already held is destroyed above.
			_behaviors.Add(actionId, bt);
		}

		/// <summary>
		/// Does not stop the tree itself; it only pushes an interrupt event carrying the actionId,
		/// and only when that id is currently tracked.
		/// </summary>
		public void EndTaskEvent(int actionId)
		{
			BehaviorTree bt;
			if (_behaviors.TryGetValue(actionId, out bt))
			{
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Task_Interrupt, true,
					0, actionId);
			}
		}

		void OnBehaviorStart(Behavior behavior)
		{

		}

		void OnBehaviorEnd(Behavior behavior)
		{

		}

		/// <summary>
		/// Parameter 0 of the event is the taskId and parameter 1 is the actionId.
		/// </summary>
		void StartAction(ClientEvent evt)
		{
			var taskId = evt.GetParameter<int>(0);
			var actionId = evt.GetParameter<int>(1);

			StartAction(taskId, actionId, OnBehaviorStart, OnBehaviorEnd);
		}

		public void StartAction(int taskId, int actionId, Behavior.BehaviorHandler start = null, Behavior.BehaviorHandler end = null)
		{
			StartCoroutine(TriggerTaskEvent(taskId, actionId, start, end));
		}
	}
}
