/*
 * Drives one building's construction as a persistent task. OnStartAction runs OnStartActionAsync
 * on MapManager as a coroutine, which marks the player as under construction and registers three
 * client-event handlers. It then either starts a fresh build or, for a node restored as Running,
 * rebuilds the map step and resumes the saved timer. The handlers react only to events carrying
 * this node's TaskId, plus its build ID for appearance events, and move SavedStatus between
 * InActive and End. OnEnd clears the flag and removes the same three handlers.
 */
using System.Collections;
using IxneLix.MetaGame;
using SelbeRix;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class NewBuilding : PersistentAction {
        [Tooltip("建造建筑ID")]
        public SharedInt _buildId;

        private bool _end;
        private int _startTime;
        private int _duration;
        private bool _beginTimer;
        /// <summary>
        /// Filled after the map step change, from the buildings that match the config's id.
        /// </summary>
        System.Collections.Generic.List<NormalBuilding> buildings;

        public override void OnAwake()
        {
            _end = false;
            _startTime = 0;
            _duration = 0;
            _beginTimer = false;
        }

        public override void OnStartAction()
        {
			MapManager.instance.StartCoroutine(OnStartActionAsync());
        }

		IEnumerator OnStartActionAsync(){
			PlayerLogic.GetInstance().CharacterLogic.SetFlag(EPlayerFlag.PF_UnderConstruction);
			ClientEventManager.instance.RegisterEvent(NetManagertoLua.GameEventID.E_Task_Building_Cancel_Appearance, CancelBuildingAppearanceEvent);
			ClientEventManager.instance.RegisterEvent(NetManagertoLua.GameEventID.E_Task_Building_Finish_Appearance, FinishBuildingAppearanceEvent);
			ClientEventManager.instance.RegisterEvent(NetManagertoLua.GameEventID.E_Task_FinishBuilding, CompleteConstruct);
			PBBuildingConfig buildingData = BuildingManager.instance.GetBuildingConfig(_buildId.Value);
			// An unknown build ID stops the coroutine with the flag still set and the handlers
			// registered until OnEnd.
			if(buildingData == null){
				yield break;
			}
			// An InActive node starts the build fresh. A Running node, restored from a save, rebuilds
			// the map step and resumes the timer from the stored building_time.
			if(SavedStatus == eNodeSavedStatus.InActive){
				BuildingManager.instance.InitNewBuildingData(_buildId.Value);
				MapManager.instance.isVirtual = true;
				var ChangeFlag = MapManager.instance.ChangeMapStatusStep(buildingData.areaId, buildingData.stepId);
				// Waits for the area to switch to the config's step, so the building objects exist
				// before GetNormalBuilding reads them.
				yield return ChangeFlag;
                buildings = BuildingManager.instance.GetNormalBuilding(buildingData.id);
				// With an appearance choice, the player selects first and
				// FinishBuildingAppearanceEvent continues. Otherwise group indexes are assigned
				// now, with SendBuildingEvent passed in as the callback.
				if(buildingData.has_appearance){
					SendSelectEvent();
				}else {
					BuildingManager.instance.DevideBuildingGroupIndex(_buildId.Value, TaskId, SendBuildingEvent);
				}
            }else if(SavedStatus == eNodeSavedStatus.Running){
				PBBuildingData data = PlayerLogic.GetInstance().BuildingLogic.GetBuildingData(buildingData.id);
				if (data != null) {
					var ChangeFlag = MapManager.instance.ChangeMapStatusStep(buildingData.areaId, buildingData.stepId);
					yield return ChangeFlag;
                    buildings = BuildingManager.instance.GetNormalBuilding(buildingData.id);
                    foreach (NormalBuilding building in buildings)
                    {
                        // Each non-null building restarts its animation and state, and
                        // SendBuildingEvent is pushed once per building with the stored start
                        // time. Buildings without is_spendtime get nothing.
                        if(building != null && buildingData.is_spendtime){
                            _startTime = data.building_time;
                            _duration = buildingData.build_time;
                            _beginTimer = true;
                            SendBuildingEvent(data.building_time,buildingData.build_time);
                            building.PlayAnim("building");
                            PlayerLogic.GetInstance().BuildingLogic.SetBuildingState(building.buildId, EBuildingState.BS_Building);
                        }
                    }
				}
            }
        }

        public override TaskStatus OnUpdateAction() {
            if (this._end) {
                this.SavedStatus = eNodeSavedStatus.End;
                return TaskStatus.Success;
            } else {
                return TaskStatus.Running;
            }
        }

		public override void OnEnd(){
			PlayerLogic.GetInstance().CharacterLogic.RemoveFlag(EPlayerFlag.PF_UnderConstruction);
			ClientEventManager.instance.UnRegisterEvent(NetManagertoLua.GameEventID.E_Task_Building_Cancel_Appearance, CancelBuildingAppearanceEvent, true);
			ClientEventManager.instance.UnRegisterEvent(NetManagertoLua.GameEventID.E_Task_Building_Finish_Appearance, FinishBuildingAppearanceEvent, true);
			ClientEventManager.instance.UnRegisterEvent(NetManagertoLua.GameEventID.E_Task_FinishBuilding, CompleteConstruct, true);
		}

        public override void PreExport() {
        }

        public void CancelBuildingAppearanceEvent(ClientEvent evt) {
            int taskid = evt.GetParameter<int>(0);
            int buildid = evt.GetParameter<int>(1);
            if (taskid == this.TaskId && buildid == this._buildId.Value) {
                // Cancelling the appearance choice sets the node back to InActive, so a later
                // start takes the fresh-build branch.
                this.SavedStatus = eNodeSavedStatus.InActive;
            }
        }

        public void CompleteConstruct(ClientEvent evt) {
			int taskid = evt.GetParameter<int>(0);
			// Only the task ID is matched here, and the config comes from GameConfigManager rather
			// than BuildingManager.
			if (taskid == this.TaskId) {
				PBBuildingConfig buildingData = GameConfigManager.instance.GetISheetById<PBBuildingConfig>(_buildId.Value);
				// Timed builds close their timer panel and are completed through BuildingManager;
				// untimed ones only have their saved status set to End.
				if(buildingData.is_spendtime){
					UIManager.GetInstance().GetUI<UIBuildingTimer>("p_timerPanel").CloseTimerPanel(_buildId.Value);
					BuildingManager.instance.CompleteBuildingConstruct(_buildId.Value);
				}
                if (this.SavedStatus != eNodeSavedStatus.End) {
                    this.SavedStatus = eNodeSavedStatus.End;
                }
			}
		}

        public void FinishBuildingAppearanceEvent(ClientEvent evt) {
            int taskid = evt.GetParameter<int>(0);
            int buildid = evt.GetParameter<int>(1);
            if (taskid == this.TaskId && buildid == this._buildId.Value ) {
                PBBuildingConfig buildingData = BuildingManager.instance.GetBuildingConfig(_buildId.Value);
				if(buildingData != null){
					BuildingManager.instance.DevideBuildingGroupIndex(buildid, TaskId, SendBuildingEvent);
				}
            }
        }

		#region NetWork
		void SendBuildingEvent(int time, int duration)
		{
			// The event carries TaskId, build ID and start time; the duration argument is not
			// sent.
			object[] parameters =  new object[3];
            parameters[0] = TaskId;
			parameters[1] = _buildId.Value;
			parameters[2] = time;
			ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Task_Building, true, 0, parameters);
		}

		void SendSelectEvent()
		{
			BuildingManager.instance.SetSelectAppearance(TaskId, _buildId.Value, true);
		}
		#endregion
	}
}
