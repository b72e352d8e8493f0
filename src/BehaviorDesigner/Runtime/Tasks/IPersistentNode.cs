using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	/// A story-tree node whose state is saved in a PBTaskEventRecord; composites hand each call on
	/// to their persistent children in child order.
	/// </summary>
	public interface IPersistentNode
	{
		int TaskId { get; set; }

		int ActionId { get; set; }

		void Serialize(PBTaskEventRecord record);

		void DeSerialize(PBTaskEventRecord record);

		void PreExport();

		void PreImport();

		void NotifyEvent(ClientEvent evt);
	}
}
