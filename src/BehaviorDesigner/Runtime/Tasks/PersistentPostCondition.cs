/*
 * Composite that runs its children only when every action id listed in preActionId is already
 * recorded for the player. On start it records its own actionId, then checks the list. If any id
 * is missing, it marks its PersistentAction children End, blocks execution and reports Success.
 * When the check passes, child results are folded the same way as in PersistentParallel. The
 * persistence methods pass through the children in index order.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class PersistentPostCondition : global::BehaviorDesigner.Runtime.Tasks.Composite, IPersistentNode
	{
		private int currentChildIndex;

		private global::BehaviorDesigner.Runtime.Tasks.TaskStatus[] executionStatus;

		/// <summary>
		/// Prerequisite action ids; an empty list counts as met.
		/// </summary>
		public List<global::BehaviorDesigner.Runtime.SharedInt> preActionId;

		private bool complete;

		public int TaskId { get; set; }

		/// <summary>
		/// Always read from the owner's actionId variable; the setter discards its value.
		/// </summary>
		public int ActionId
		{
			get
			{
				return (int)base.Owner.GetVariable("actionId").GetValue();
			}
			set
			{
			}
		}

		public override void OnAwake()
		{
			// Sized once here, so the slot array matches the child count at awake.
			this.executionStatus = new global::BehaviorDesigner.Runtime.Tasks.TaskStatus[base.Children.Count];
		}

		public override void OnStart()
		{
			// Its own id is recorded before the check. Listing that id in preActionId therefore
			// never blocks the node, and later nodes that list it find it present even when this
			// node is skipped.
			LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.AddActionIdData(this.ActionId);
			this.complete = true;
			foreach (global::BehaviorDesigner.Runtime.SharedInt sharedInt in this.preActionId)
			{
				bool flag = LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.HasActionIdData(sharedInt.Value);
				// Example: with preActionId [3, 5] and only 3 recorded, complete ends up false.
				this.complete = (this.complete && flag);
			}
			if (!this.complete)
			{
				// Marks every child End so they are skipped; each child is cast to
				// PersistentAction, and a child of any other type is left as it is.
				foreach (global::BehaviorDesigner.Runtime.Tasks.Task task in base.Children)
				{
					PersistentAction persistentAction = task as PersistentAction;
					if (persistentAction != null)
					{
						persistentAction.SavedStatus = eNodeSavedStatus.End;
					}
				}
			}
		}

		/// <summary>
		/// With prerequisites missing no child starts, a composite one included.
		/// </summary>
		public override bool CanExecute()
		{
			return this.complete && base.CanExecute();
		}

		public override void OnChildStarted(int childIndex)
		{
			this.currentChildIndex++;
			this.executionStatus[childIndex] = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
		}

		public override global::BehaviorDesigner.Runtime.Tasks.TaskStatus OverrideStatus(global::BehaviorDesigner.Runtime.Tasks.TaskStatus status)
		{
			// A node whose prerequisites are missing counts as done without running any child.
			bool flag = !this.complete;
			global::BehaviorDesigner.Runtime.Tasks.TaskStatus result;
			if (flag)
			{
				result = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
			}
			else
			{
				bool flag2 = true;
				// Any Failure slot gives Success at once; otherwise the node is Running while a
				// slot is Running, and Success when none is.
				for (int i = 0; i < this.executionStatus.Length; i++)
				{
					if (this.executionStatus[i] == global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running)
					{
						flag2 = false;
					}
					else
					{
						if (this.executionStatus[i] == global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure)
						{
							return global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
						}
					}
				}
				result = ((!flag2) ? global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running : global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success);
			}
			return result;
		}

		public virtual void DeSerialize(PBTaskEventRecord record)
		{
			for (int i = 0; i < base.Children.Count; i++)
			{
				IPersistentNode persistentNode = base.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.DeSerialize(record);
				}
			}
		}

		public virtual void Serialize(PBTaskEventRecord record)
		{
			for (int i = 0; i < base.Children.Count; i++)
			{
				IPersistentNode persistentNode = base.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.Serialize(record);
				}
			}
		}

		public void PreImport()
		{
			for (int i = 0; i < base.Children.Count; i++)
			{
				IPersistentNode persistentNode = base.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.PreImport();
				}
			}
		}

		public void PreExport()
		{
			for (int i = 0; i < base.Children.Count; i++)
			{
				IPersistentNode persistentNode = base.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.PreExport();
				}
			}
		}

		public void NotifyEvent(ClientEvent evt)
		{
		}
	}
}
