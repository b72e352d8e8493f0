/*
 * Base class for behavior-tree leaf actions whose progress survives a save, where one
 * eNodeSavedStatus per node decides whether the node runs or is skipped. OnStart and OnUpdate wrap
 * the subclass hooks OnStartAction and OnUpdateAction. Once the status is End, both hooks are
 * bypassed and the node reports Success. Serialize appends that status to a shared record and
 * DeSerialize pops it from the front, so a tree must be loaded in the same child order it was
 * saved in.
 */
using System;
using System.Diagnostics;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace BehaviorDesigner.Runtime.Tasks
{
	public abstract class PersistentAction : global::BehaviorDesigner.Runtime.Tasks.Action, IPersistentNode
	{
		private eNodeSavedStatus _savedStatus;

		public int TaskId { get; set; }

		public int ActionId { get; set; }

		public eNodeSavedStatus SavedStatus
		{
			get
			{
				return this._savedStatus;
			}
			set
			{
				this._savedStatus = value;
			}
		}

		/// <summary>
		/// When true, OnStart marks the node End before OnStartAction runs. The first OnUpdate then
		/// already returns Success, and OnUpdateAction is never called.
		/// </summary>
		public virtual bool IsSaveOnStart
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsSaveOnFinish
		{
			get
			{
				return false;
			}
		}

		public abstract void PreExport();

		public virtual void DeSerialize(PBTaskEventRecord record)
		{
			if (record.evt_node_state.Count > 0)
			{
				this._savedStatus = (eNodeSavedStatus)record.evt_node_state[0];
				// Removing the consumed entry leaves the next node's status at index 0. An empty
				// list leaves the current status unchanged.
				record.evt_node_state.RemoveAt(0);
			}
		}

		public virtual void Serialize(PBTaskEventRecord record)
		{
			record.evt_node_state.Add((int)this._savedStatus);
		}

		public override void OnStart()
		{
			if (this._savedStatus != eNodeSavedStatus.End)
			{
				if (this.IsSaveOnStart)
				{
					this.SavedStatus = eNodeSavedStatus.End;
				}
				// A null variable keeps the current TaskId; the same holds for ActionId below.
				SharedInt sharedInt = (SharedInt)base.Owner.GetVariable("taskId");
				if (sharedInt != null)
				{
					this.TaskId = sharedInt.Value;
				}
				SharedInt sharedInt2 = (SharedInt)base.Owner.GetVariable("actionId");
				if (sharedInt2 != null)
				{
					this.ActionId = sharedInt2.Value;
				}
				this.OnStartAction();
			}
		}

		public abstract void OnStartAction();

		public override global::BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
		{
			bool flag = this._savedStatus == eNodeSavedStatus.End;
			global::BehaviorDesigner.Runtime.Tasks.TaskStatus result;
			if (flag)
			{
				result = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
			}
			else
			{
				// A Running or Failure result from the subclass is reported as Running, so the
				// node keeps updating until it succeeds.
				if (this.OnUpdateAction() == global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success)
				{
					if (this.IsSaveOnFinish)
					{
						this.SavedStatus = eNodeSavedStatus.End;
					}
					result = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
				}
				else
				{
					result = global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
				}
			}
			return result;
		}

		public abstract global::BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdateAction();

		public override void OnEnd()
		{
		}

		public virtual void PreImport()
		{
		}

		public virtual void NotifyEvent(ClientEvent evt)
		{
		}
	}
}
