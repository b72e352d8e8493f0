/*
 * Single-child root node for a persistent tree. It takes part in the IPersistentNode walk by
 * passing Serialize, DeSerialize and PreExport on to its child when that child implements the
 * interface.
 */
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public class PersistentEntry : global::BehaviorDesigner.Runtime.Tasks.ParentTask, IPersistentNode
	{
		public int TaskId { get; set; }

		public int ActionId { get; set; }

		/// <summary>
		/// With one child, the saved record holds exactly that child's entries, in the child's own
		/// walk order.
		/// </summary>
		public override int MaxChildren()
		{
			return 1;
		}

		public virtual void DeSerialize(PBTaskEventRecord record)
		{
			for (int i = 0; i < this.Children.Count; i++)
			{
				IPersistentNode persistentNode = this.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.DeSerialize(record);
				}
			}
		}

		public virtual void Serialize(PBTaskEventRecord record)
		{
			for (int i = 0; i < this.Children.Count; i++)
			{
				IPersistentNode persistentNode = this.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.Serialize(record);
				}
			}
		}

		public void PreExport()
		{
			for (int i = 0; i < this.Children.Count; i++)
			{
				IPersistentNode persistentNode = this.Children[i] as IPersistentNode;
				if (persistentNode != null)
				{
					persistentNode.PreExport();
				}
			}
		}

		/// <summary>
		/// NotifyEvent and PreImport stop here and are not passed on to the child.
		/// </summary>
		public void NotifyEvent(ClientEvent evt)
		{
		}

		public void PreImport()
		{
		}
	}
}
