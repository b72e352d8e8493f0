/*
 * Parallel composite that runs all its children at once and keeps each child's result in an array
 * sized to the child count on awake. Starting a child advances the start counter and marks its
 * slot Running, and finishing records its result. OverrideStatus folds the slots into one status.
 * On conditional abort or end, every slot returns to Inactive and the counter to zero. The
 * persistence methods pass through the children in index order, so the saved record follows that
 * order.
 */
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskIcon("{SkinColor}ParallelIcon.png")]
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class PersistentParallel : global::BehaviorDesigner.Runtime.Tasks.Composite, IPersistentNode
	{
		/// <summary>
		/// Counts started children rather than naming the running one; CanExecute stops once it
		/// reaches the child count.
		/// </summary>
		private int _currentChildIndex;

		private global::BehaviorDesigner.Runtime.Tasks.TaskStatus[] _executionStatus;

		public int TaskId { get; set; }

		public int ActionId { get; set; }

		public override void OnAwake()
		{
			this._executionStatus = new global::BehaviorDesigner.Runtime.Tasks.TaskStatus[base.children.Count];
		}

		public override void OnStart()
		{
			base.OnStart();
		}

		public override void OnChildStarted(int childIndex)
		{
			this._currentChildIndex++;
			this._executionStatus[childIndex] = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
		}

		/// <summary>
		/// Lets the runner start each child without waiting for the previous one to finish.
		/// </summary>
		public override bool CanRunParallelChildren()
		{
			return true;
		}

		public override int CurrentChildIndex()
		{
			return this._currentChildIndex;
		}

		public override bool CanExecute()
		{
			return this._currentChildIndex < base.children.Count;
		}

		public override void OnChildExecuted(int childIndex, global::BehaviorDesigner.Runtime.Tasks.TaskStatus childStatus)
		{
			this._executionStatus[childIndex] = childStatus;
		}

		/// <summary>
		/// Any slot in Failure makes the node Success at once. Otherwise the node is Running while
		/// a slot is Running, and Success when none is. Example: [Success, Running] gives Running,
		/// [Running, Failure] gives Success, and [Success, Inactive] gives Success.
		/// </summary>
		public override global::BehaviorDesigner.Runtime.Tasks.TaskStatus OverrideStatus(global::BehaviorDesigner.Runtime.Tasks.TaskStatus status)
		{
			bool flag = true;
			for (int i = 0; i < this._executionStatus.Length; i++)
			{
				if (this._executionStatus[i] == global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running)
				{
					flag = false;
				}
				else
				{
					if (this._executionStatus[i] == global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure)
					{
						return global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
					}
				}
			}
			return (!flag) ? global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running : global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
		}

		/// <summary>
		/// Clears every slot, not just the aborting child's, so all children count as not yet run.
		/// </summary>
		public override void OnConditionalAbort(int childIndex)
		{
			this._currentChildIndex = 0;
			for (int i = 0; i < this._executionStatus.Length; i++)
			{
				this._executionStatus[i] = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Inactive;
			}
		}

		public override void OnEnd()
		{
			for (int i = 0; i < this._executionStatus.Length; i++)
			{
				this._executionStatus[i] = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Inactive;
			}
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
