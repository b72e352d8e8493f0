/*
 * Switches an area to a new map step and animates only the roads that the step added.
 * OnStartActionAsync records the area's roads, then applies the step with the shared
 * tile-initialising callback set. It removes the earlier roads from the new list, paves the rest
 * from lowest y upward, waits a second and sets _end for OnUpdateAction.
 */
using SelbeRix;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class PavingTile : PersistentAction
    {
        public SharedString areaId;
        public SharedInt stepId;

        private List<Road> oldRoads;
        private List<Road> roads;

        private bool _end = false;

        private float currentPos;

        public override void OnStartAction()
        {
			MapManager.instance.StartCoroutine(OnStartActionAsync());
        }

        public IEnumerator OnStartActionAsync()
        {
			oldRoads = MapManager.instance.GetElementComponents<Road>(areaId.Value);
            MapManager.ChangeStatusCallBack = (MapElement a) => {
                var c = a.GetComponent<SpecialElement>();
                if (c)
                {
                    c.InitTile();
                }
            };
			var ChangeFlag = MapManager.instance.ChangeMapStatusStep(areaId.Value, stepId.Value);
			yield return ChangeFlag;
			MapManager.ChangeStatusCallBack = null;
			roads = MapManager.instance.GetElementComponents<Road>(areaId.Value);

			// Old roads are removed by reference, so an object that survives the step change is
			// not paved again.
			if(oldRoads != null && oldRoads.Count != 0){
                for (int i = 0; i < oldRoads.Count; i++)
                {
                    Road oldRoad = oldRoads[i];
                    if(roads.Contains(oldRoad)){
                        roads.Remove(oldRoad);
                    }
                }
			}


            roads.Sort((Road a, Road b) => {
                return a.transform.position.y.CompareTo(b.transform.position.y);
            });
            if (roads.Count > 0)
            {
                yield return MapManager.instance.StartCoroutine(BuildingManager.instance.RegularChangeSpecialCoroutine(roads, BuildingManager.PavingType.Vertical, 1, true));
            }
            // The one-second wait runs even when no new roads were found.
            yield return new WaitForSeconds(1);
            _end = true;
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_end)
                return TaskStatus.Success;
            else
                return TaskStatus.Running;
        }

        public override void PreExport()
        {

        }
    }
}
