/*
 * Behavior tree component that ties a persistent node tree to a save file. On destroy it writes
 * the external behavior's root task to the file for its ActionId through QuestNodeData.Save.
 * NotifyEvent passes client events on to that root.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix.Common.ClientEvents;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public class PersistentBehaviorTree : global::BehaviorDesigner.Runtime.BehaviorTree
	{
		public int TaskId { get; set; }

		public int ActionId { get; set; }

		public void OnDestroy()
		{
			if (base.ExternalBehavior != null)
			{
				global::BehaviorDesigner.Runtime.Tasks.Task rootTask = base.ExternalBehavior.GetBehaviorSource().RootTask;
				if (rootTask != null)
				{
					QuestNodeData.Save(this.ActionId, rootTask as IPersistentNode);
				}
			}
		}

		public void OnBehaviorStarted()
		{
			global::DebugWrapper.GetInstance().LogWarning("++++++++++++++++++++ bt end!", null);
		}

		public void OnBehaviorRestarted()
		{
		}

		public void OnBehaviorEnded()
		{
			global::DebugWrapper.GetInstance().LogWarning("---------------------- bt end!", null);
		}

		/// <summary>
		/// The composite node types here have empty NotifyEvent bodies, so an event handed to one
		/// of them as root goes no further.
		/// </summary>
		public void NotifyEvent(ClientEvent evt)
		{
			if (base.ExternalBehavior != null)
			{
				global::BehaviorDesigner.Runtime.Tasks.Task rootTask = base.ExternalBehavior.GetBehaviorSource().RootTask;
				if (rootTask != null && rootTask is IPersistentNode)
				{
					(rootTask as IPersistentNode).NotifyEvent(evt);
				}
			}
		}
	}
}
