/*
 * One-shot action that removes a building by id from the player's building data and from the
 * scene, then succeeds at once. It is saved as End, so a reload does not remove the building
 * again.
 */
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class RemoveBuilding : PersistentAction
	{
		[global::BehaviorDesigner.Runtime.Tasks.Tooltip("删除建筑ID")]
		public SharedInt _buildId;

		public override bool IsSaveOnFinish
		{
			get
			{
				return true;
			}
		}

		public override void OnAwake()
		{
		}

		public override void OnStartAction()
		{
			LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.RemoveBuildingData(this._buildId.Value);
			MonoBehaviourSingleton<BuildingManager>.instance.RemoveNormalBuilding(this._buildId.Value);
		}

		public override TaskStatus OnUpdateAction()
		{
			return TaskStatus.Success;
		}

		public override void OnEnd()
		{
		}

		public override void PreExport()
		{
		}
	}
}
