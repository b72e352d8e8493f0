/*
 * Action that plays the cloud-clearing animation for an area, then advances that area's map status
 * to the given step and succeeds. The work runs in a coroutine started from OnStartAction.
 * OnUpdateAction stays Running until that coroutine sets _end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class RemoveCloud : PersistentAction
	{
		public SharedString _areaId;

		public SharedInt _stepId;

		private bool _end;

		public override void OnStartAction()
		{
			// Cleared here so a restarted node waits for its own coroutine again.
			this._end = false;
			base.StartCoroutine(this.PlayRemoveCloud());
		}

		private IEnumerator PlayRemoveCloud()
		{
			MapManager.MapDataLoader<List<Cloud>> loader = MonoBehaviourSingleton<MapManager>.GetInstance().GetElementComponentsAsync<Cloud>(this._areaId.Value);
			yield return loader;
			List<Cloud> clouds = loader.Data;
			yield return MonoBehaviourSingleton<BuildingManager>.GetInstance().RandomChangeSpecialCoroutine<Cloud>(clouds, 1f, false);
			// The one-second pause falls between the end of the animation and the map status
			// change.
			yield return new WaitForSeconds(1f);
			MonoBehaviourSingleton<MapManager>.GetInstance().ChangeMapStatusStep(this._areaId.Value, this._stepId.Value);
			this._end = true;
			yield break;
		}

		public override TaskStatus OnUpdateAction()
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

		public override void PreExport()
		{
		}
	}
}
