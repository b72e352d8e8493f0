/*
 * Guides the player along a chain of road triggers, then paves the area's road and asks for a road
 * name. StartActionAsync loads the config and the area's RoadTrigger components, orders them into
 * a linked list and starts two coroutines. IndicateMove animates an indicator along the remaining
 * triggers, while WaitPaving advances firstTrigger each time the current trigger is touched. After
 * the last touch, Pave changes the map step and animates the roads; _end is then set by
 * ConfirmName, or directly when data is missing or no name is needed.
 */
using System;
using System.Collections.Generic;
using SelbeRix;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using SelbeRix.Config;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class PavingRoad : PersistentAction
    {
        public SharedInt id;

        private PBRoadConfig config;

        private bool _end = false;

        private LinkedList<RoadTrigger> triggers;
        private LinkedListNode<RoadTrigger> currentTrigger;
        /// <summary>
        /// Head of the untouched part of the chain; WaitPaving advances it, and IndicateMove
        /// restarts each pass from it.
        /// </summary>
        private LinkedListNode<RoadTrigger> firstTrigger;
        private float currentPos;
        private List<Road> roads;
        /// <summary>
        /// Indicator speed in world units per second of scaled time, so a 5-unit leg takes one
        /// second.
        /// </summary>
        private float moveSpeed = 5;

        private System.Collections.IEnumerator indicateMove;
        private System.Collections.IEnumerator waitPaving;
        private GameObject indicate;

        public override void OnStartAction()
        {
            _end = false;
			MapManager.instance.StartCoroutine(StartActionAsync());
        }

		private System.Collections.IEnumerator StartActionAsync(){
			ClientEventManager.GetInstance().RegisterEvent(NetManagertoLua.GameEventID.E_Road_Complete, ConfirmName);
			config = GameConfigManager.instance.GetISheetById<PBRoadConfig>(id.Value);
			if(config != null){
				triggers = new LinkedList<RoadTrigger>();
				var loader = MapManager.instance.GetElementComponentsAsync<RoadTrigger>(config.area);
				yield return loader;
				var triggerList = loader.Data;
				if(triggerList == null){
					_end = true;
					yield break;
				}
				// Triggers are ordered by groupIndex ascending, and those with groupIndex 0 are
				// left out of the chain.
				triggerList.Sort((RoadTrigger a, RoadTrigger b) => {
					return a.GetComponent<MapElement>().groupIndex.CompareTo(b.GetComponent<MapElement>().groupIndex);
				});
				foreach(var item in triggerList){
					MapElement a = item.GetComponent<MapElement>();
					if(a.groupIndex == 0){
						continue;
					}
					triggers.AddLast(item);
				}
				firstTrigger = triggers.First;
				indicateMove = IndicateMove();
				waitPaving = WaitPaving();
				MapManager.instance.StartCoroutine(indicateMove);
				MapManager.instance.StartCoroutine(waitPaving);
			}else{
				_end = true;
			}
		}

        public System.Collections.IEnumerator IndicateMove()
        {
            GameObject prefab = Resources.Load<GameObject>("Indicate");
            indicate = GameObject.Instantiate(prefab);
            while (true)
            {
                indicate.transform.position = firstTrigger.Value.transform.position;
                indicate.SetActive(true);
                currentTrigger = firstTrigger.Next;
                while (currentTrigger != null)
                {
                    while (Vector3.Distance(indicate.transform.position, currentTrigger.Value.transform.position) >
                           0.1f)
                    {
                        indicate.transform.position = Vector3.MoveTowards(indicate.transform.position,
                            currentTrigger.Value.transform.position, moveSpeed * Time.deltaTime);
                        yield return null;
                    }
                    currentTrigger = currentTrigger.Next;
                }
                // The indicator keeps looping, pausing 2 s and hiding between passes, until only
                // the last trigger remains untouched.
                if (firstTrigger == triggers.Last)
                {
                    break;
                }
                yield return new WaitForSeconds(2);
                indicate.SetActive(false);
            }
        }

        public System.Collections.IEnumerator WaitPaving()
        {
            while (firstTrigger != null)
            {
                if (firstTrigger.Value.Touched())
                {
                    // Touching a trigger closes the one before it; the last trigger is closed
                    // itself and ends the wait.
                    if (firstTrigger.Previous != null)
                    {
                        firstTrigger.Previous.Value.CloseTrigger();
                    }
                    if (firstTrigger == triggers.Last)
                    {
                        firstTrigger.Value.CloseTrigger();
                        break;
                    }
                    // The touched trigger's sprite is pointed at the next trigger before the head
                    // advances.
                    firstTrigger.Value.ChangeSprite(firstTrigger.Next.Value.transform);
                    firstTrigger = firstTrigger.Next;
                }
                yield return null;
            }
            MapManager.instance.StartCoroutine(Pave());
            // The indicator coroutine is stopped before its object is destroyed, so it never moves
            // a destroyed object.
            MapManager.instance.StopCoroutine(indicateMove);
            GameObject.Destroy(indicate);
        }

        private System.Collections.IEnumerator Pave()
        {
            // This static callback initialises SpecialElement tiles only during this step change
            // and is cleared right after, because MapManager.ChangeStatusCallBack is also set by
            // PavingTile.
            MapManager.ChangeStatusCallBack = (MapElement a) => {
                var c = a.GetComponent<SpecialElement>();
                if (c)
                {
                    c.InitTile();
                }
            };
			var ChangeFlag = MapManager.instance.ChangeMapStatusStep(config.area, config.step);
			yield return ChangeFlag;
			MapManager.ChangeStatusCallBack = null;
			var loader = MapManager.instance.GetElementComponentsAsync<Road>(config.area);
			yield return loader;
			roads = loader.Data;
			if(roads == null){
				_end = true;
				yield break;
			}
            if (roads.Count == 0)
            {
                _end = true;
                yield break;
            }
            // Roads are paved from highest y to lowest.
            roads.Sort((Road a, Road b) =>
            {
                return b.transform.position.y.CompareTo(a.transform.position.y);
            });
            yield return MapManager.instance.StartCoroutine(BuildingManager.instance.RegularChangeSpecialCoroutine(roads, BuildingManager.PavingType.Vertical, 1, true));
            // A nonzero roadId opens the naming panel, and the task then waits for
            // E_Road_Complete; otherwise it ends here.
            if (config.roadId != 0)
			{
				UIManager.GetInstance().OpenUI("p_namePanel", UIName.ENameType.RoadName, config);
			}else{
				_end = true;
			}
        }

		private void ConfirmName(ClientEvent evt){
			_end = true;
		}

        public override TaskStatus OnUpdateAction()
        {
			return _end ? TaskStatus.Success : TaskStatus.Running;

        }

        public override void PreExport()
        {

        }
    }
}
