/*
 * Sequence node that stays Running until a COMPLETE_TASK event names its owner's actionId. It then
 * marks every persistent action below it as End and succeeds. It subscribes to the event on awake
 * and unsubscribes when the behavior completes.
 */
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class PersistentInteraction : PersistentSequence
	{
		private bool _end;

		/// <summary>
		/// Reads the owner's actionId variable on every access, in place of the inherited ActionId
		/// property.
		/// </summary>
		private int ActionId
		{
			get
			{
				return (int)base.Owner.GetVariable("actionId").GetValue();
			}
		}

		public override void OnAwake()
		{
			base.OnAwake();
			MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(ClientEventType.COMPLETE_TASK, new ClientEventManager.EventDelegate(this.EndBehaviourTree));
		}

		/// <summary>
		/// The tree has ended or stopped (a pause keeps it): its node hears no more COMPLETE_TASK events.
		/// </summary>
		public override void OnBehaviorComplete()
		{
			base.OnBehaviorComplete();
			MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(ClientEventType.COMPLETE_TASK, new ClientEventManager.EventDelegate(this.EndBehaviourTree));
		}

		private void EndBehaviourTree(ClientEvent evt)
		{
			int parameter = evt.GetParameter<int>(0);
			// Example: an event whose first int parameter is 12 ends this node only when the
			// owner's actionId is 12.
			if (parameter == this.ActionId)
			{
				this._end = true;
				this.HandleComposite(this);
			}
		}

		/// <summary>
		/// Descends only through Composite children, so actions under a decorator or another
		/// non-composite parent keep their status.
		/// </summary>
		private void HandleComposite(Composite com)
		{
			foreach (Task task in com.Children)
			{
				if (task is PersistentAction)
				{
					(task as PersistentAction).SavedStatus = IxneLix.MetaGame.eNodeSavedStatus.End;
				}
				else
				{
					if (task is Composite)
					{
						this.HandleComposite(task as Composite);
					}
				}
			}
		}

		public override TaskStatus OnUpdate()
		{
			bool end = this._end;
			TaskStatus result;
			if (end)
			{
				result = TaskStatus.Success;
			}
			else
			{
				result = TaskStatus.Running;
			}
			return result;
		}
	}
}
