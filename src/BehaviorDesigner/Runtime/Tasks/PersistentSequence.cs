/*
 * Sequence composite that runs its children one at a time in index order and stops after the first
 * Failure. Persistence calls pass through the children in that same order. The index and the last
 * child's status are its only state. OnChildExecuted advances them, a conditional abort rewinds to
 * the aborting child, and OnEnd resets both.
 */
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskIcon("{SkinColor}SequenceIcon.png")]
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class PersistentSequence : global::BehaviorDesigner.Runtime.Tasks.Composite, IPersistentNode
	{
		private int _currentChildIndex;

		private global::BehaviorDesigner.Runtime.Tasks.TaskStatus _executionStatus;

		public int TaskId { get; set; }

		public int ActionId { get; set; }

		public override int CurrentChildIndex()
		{
			return this._currentChildIndex;
		}

		/// <summary>
		/// Example: with three children and the second one failing, the index reaches 2 with status
		/// Failure, so the third child never starts.
		/// </summary>
		public override bool CanExecute()
		{
			bool flag = this._currentChildIndex < base.children.Count;
			return flag && this._executionStatus != global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
		}

		public override void OnChildExecuted(global::BehaviorDesigner.Runtime.Tasks.TaskStatus childStatus)
		{
			this._currentChildIndex++;
			this._executionStatus = childStatus;
		}

		public override void OnConditionalAbort(int childIndex)
		{
			// Rewinds to the child whose conditional abort fired, so that child and every later
			// one run again.
			this._currentChildIndex = childIndex;
			this._executionStatus = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Inactive;
		}

		/// <summary>
		/// Resetting here lets the next run start again from the first child.
		/// </summary>
		public override void OnEnd()
		{
			this._executionStatus = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Inactive;
			this._currentChildIndex = 0;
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
