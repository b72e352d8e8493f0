/*
 * Action that clears weeds, trims grass, or does both in one map area, then moves the area's map
 * status to the given step and succeeds. The animations run as coroutines on the MapManager
 * instance. OnUpdateAction stays Running until the coroutine that changes the map status sets end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class RemoveWeed : PersistentAction, IPersistentNode
	{
		public enum Type
		{
			Mix,
			Remove,
			Trim
		}

		public RemoveWeed.Type type;

		public SharedString areaId;

		public SharedInt stepId;

		private List<MapManager.GridElementReduce> _increases;

		private bool end;

		private float currentPos;

		public override void OnStartAction()
		{
			this.end = false;
			// Mix runs the weed removal and then hands over to the trim, so the map status changes
			// only once, at the end of the trim.
			switch (this.type)
			{
			case RemoveWeed.Type.Remove:
				MonoBehaviourSingleton<MapManager>.instance.StartCoroutine(this.PlayRemoveAnim(false));
				break;
			case RemoveWeed.Type.Trim:
				MonoBehaviourSingleton<MapManager>.instance.StartCoroutine(this.PlayTrimAnim());
				break;
			case RemoveWeed.Type.Mix:
				MonoBehaviourSingleton<MapManager>.instance.StartCoroutine(this.PlayRemoveAnim(true));
				break;
			}
		}

		public IEnumerator PlayRemoveAnim(bool mix = false)
		{
			MapManager.MapDataLoader<List<Weed>> loader = MonoBehaviourSingleton<MapManager>.GetInstance().GetElementComponentsAsync<Weed>(this.areaId.Value);
			yield return loader;
			List<Weed> weeds = loader.Data;
			// A null weed list skips the removal animation, but the map status still changes.
			if (weeds != null)
			{
				yield return MonoBehaviourSingleton<MapManager>.instance.StartCoroutine(MonoBehaviourSingleton<BuildingManager>.instance.RandomChangeSpecialCoroutine<Weed>(weeds, 1f, true));
			}
			if (mix)
			{
				// Started, not awaited: this coroutine ends here, and the trim coroutine sets end.
				MonoBehaviourSingleton<MapManager>.instance.StartCoroutine(this.PlayTrimAnim());
			}
			else
			{
				yield return new WaitForSeconds(1.2f);
				MapManager.ChangeStatusFlag ChangeFlag = MonoBehaviourSingleton<MapManager>.GetInstance().ChangeMapStatusStep(this.areaId.Value, this.stepId.Value);
				yield return ChangeFlag;
				this.end = true;
			}
			yield break;
		}

		public IEnumerator PlayTrimAnim()
		{
			List<Grass> grasses = MonoBehaviourSingleton<MapManager>.instance.GetElementComponents<Grass>(this.areaId.Value);
			// Sorted by world x in increasing order, so the horizontal paving takes the grass in
			// that order.
			grasses.Sort((Grass a, Grass b) => a.transform.position.x.CompareTo(b.transform.position.x));
			// An area with no grass skips the animation but still waits a second and changes the
			// map status.
			if (grasses.Count > 0)
			{
				yield return MonoBehaviourSingleton<MapManager>.instance.StartCoroutine(MonoBehaviourSingleton<BuildingManager>.instance.RegularChangeSpecialCoroutine<Grass>(grasses, BuildingManager.PavingType.Horizontal, 1f, true));
			}
			yield return new WaitForSeconds(1f);
			MapManager.ChangeStatusFlag ChangeFlag = MonoBehaviourSingleton<MapManager>.instance.ChangeMapStatusStep(this.areaId.Value, this.stepId.Value);
			yield return ChangeFlag;
			this.end = true;
			yield break;
		}

		private void PlayRemove(Weed weed)
		{
		}

		private void ClearElement(MapManager.GridElementReduce element)
		{
			// Walks the first seven slots of the element. Each filled slot whose parent has a
			// WeedBase is hidden through the PreRemoveElement callback and drawn 100 sorting
			// orders higher.
			for (int i = 0; i < 7; i++)
			{
				MapElement mapElement = element.Elements[i];
				if (mapElement != null)
				{
					WeedBase component = mapElement.transform.parent.GetComponent<WeedBase>();
					if (component != null)
					{
						component.PreRemoveElement(delegate(WeedBase a)
						{
							if (a.element != null)
							{
								a.element.gameObject.SetActive(false);
							}
						});
						mapElement.SetLayer(mapElement.renderer.sortingOrder + 100);
					}
				}
			}
		}

		public override TaskStatus OnUpdateAction()
		{
			bool end = this.end;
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
