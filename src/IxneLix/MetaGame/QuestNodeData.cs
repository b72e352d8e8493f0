/*
 * Saves and loads a persistent node tree's state as a protobuf record, one file per action id, in
 * the task folder under the archives path.
 */
using System.Collections;
using System.IO;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Config;
using ProtoBuf;

namespace IxneLix.MetaGame
{
	public static class QuestNodeData
	{
		public static void Save(int actionId, IPersistentNode node)
		{
			PBTaskEventRecord pBTaskEventRecord = new PBTaskEventRecord();
			node.Serialize(pBTaskEventRecord);
			if (!Directory.Exists(AssetPathDefine.ArchivesPath + "/task"))
			{
				Directory.CreateDirectory(AssetPathDefine.ArchivesPath + "/task");
			}
			// Example: actionId 42 writes {ArchivesPath}/task/42, and File.Create overwrites any
			// earlier save.
			string path = string.Format("{0}/task/{1}", AssetPathDefine.ArchivesPath, actionId);
			using (Stream stream = File.Create(path))
			{
				Serializer.Serialize(stream, pBTaskEventRecord);
			}
		}

		/// <summary>
		/// Applies the saved record to the node tree; a missing file or a null record leaves it as is.
		/// </summary>
		public static IEnumerator Load(int actionId, IPersistentNode node)
		{
			// Being an iterator, nothing is read until the caller starts enumerating it. The
			// record must come from a tree of the same shape, since each node takes its entries
			// from the front.
			string path = string.Format("{0}/task/{1}", AssetPathDefine.ArchivesPath, actionId);
			if (File.Exists(path))
			{
				using (Stream stream = File.OpenRead(path))
				{
					PBTaskEventRecord pBTaskEventRecord = Serializer.Deserialize<PBTaskEventRecord>(stream);
					if (pBTaskEventRecord == null)
					{
						yield break;
					}
					node.DeSerialize(pBTaskEventRecord);
				}
			}
			yield break;
		}
	}
}
