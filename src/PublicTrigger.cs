/*
 * A tap bubble for a public area that starts building placement there. A tap is accepted only
 * while nothing is selected and map input is unblocked. It sets select, blocks map input, turns
 * the area's triggers off and runs ChangePublicArea on the BuildingManager. That coroutine moves
 * the map to the building's step and frames the camera. It then either hands appearance picking to
 * the edit panel or completes the area at once. OnSelectAppearance or OnCancelSelect ends the
 * picking path.
 */
using DG.Tweening;
using LuaFramework;
using Telvovio.Collections.Constraint;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class PublicTrigger : BuildingBase
{
    /// <summary>
    /// Both are set only by RegisterTriggerArea. Until it runs, areaId is 0 and publicArea is null.
    /// </summary>
    private int areaId;
    private SelbeRix.PublicAreaElement publicArea;

    public SelbeRix.Config.PBPublicTrigger publicTrigger;
    public Sprite normal;
    public Sprite selected;
    public bool select = false;
    /// <summary>
    /// Seconds of frame time gathered while select is set; it is cleared on enable and after each
    /// timeout.
    /// </summary>
    public float triggerTimer = 0f;

    public override void OnLoad()
    {
        base.OnLoad();
        ChangeTrigger();
    }

    public override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        triggerTimer = 0f;
    }

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
        if (select)
        {
            triggerTimer += Time.deltaTime;
            // This fires each time more than one second has built up, for example after about 61
            // frames at 60 fps. Counting then restarts while select stays true.
            if (triggerTimer > 1f)
            {
                SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.UIManager>.GetInstance().GetUI<SelbeRix.UISelectAppearance>("p_editModePanel").CloseSelect();
                SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.GetInstance().ExitEditMode();
                triggerTimer = 0f;
            }
        }
    }

    protected override void CallbackOnClick(BaseEventData data)
    {
        base.CallbackOnClick(data);

        if(select || MapManager.IgnoreOperation)
        {
            return;
        }
        // Blocks further map taps until OnCancelSelect, OnSelectAppearance or a change with no
        // looks to pick clears the flag.
        MapManager.IgnoreOperation = true;
        Util.PlayEffSound("click_round_bubbly_button");
        select = true;

        if(SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.UIManager>.GetInstance().GetUI<SelbeRix.UIPublicEdit>("p_publicEditPanel").enterSelect)
        {
            // If the edit panel is already selecting, edit mode is left first.
            SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.ExitEditMode();
        }
        SelbeRix.Common.MonoBehaviourSingleton<MapManager>.GetInstance().ChangeTriggerState(areaId, false);
        // The coroutine is hosted on BuildingManager, so it keeps running when this trigger is
        // deactivated, as ShowTrigger(false) does. Unity stops coroutines together with their
        // host.
        SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.StartCoroutine(ChangePublicArea());

        if (SelbeRix.GameManager.TutorialState == SelbeRix.eTutorialState.PublicEdit)
        {
            SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Tutorial.TutorialManager>.GetInstance().NextTutorial();
        }
    }

    public void OnSelectBubble(bool state)
    {
        if (element.renderer != null)
        {
            element.renderer.sprite = state ? selected : normal;
        }
    }

    void ChangeTrigger()
    {
        // Hides the bubble sprite while selected and shows it otherwise, and resets the element's
        // scale to one.
        element.renderer.enabled = !select;
		element.transform.localScale = Vector3.one;
	}

    public void RegisterTriggerArea(SelbeRix.PublicAreaElement area)
    {
        areaId = area.areaId;
        publicArea = area;
    }

    public void ShowTrigger(bool forward = true)
    {
        // Killing earlier tweens stops an unfinished shrink from deactivating the object after a
        // new grow has started, and the reverse case as well.
        transform.DOKill();
        if (forward)
        {
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    IEnumerator ChangePublicArea()
    {
        if(publicTrigger != null)
        {
            SelbeRix.Config.PBBuildingConfig config = SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.GameConfigManager>.instance.GetISheetById<SelbeRix.Config.PBBuildingConfig>(publicTrigger.buildingId);
            SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.InitNewBuildingData(publicTrigger.buildingId);
            SelbeRix.Common.MonoBehaviourSingleton<MapManager>.instance.isVirtual = true;
            MapManager.ChangeStatusFlag ChangeFlag = SelbeRix.Common.MonoBehaviourSingleton<MapManager>.instance.ChangeMapStatusStep(config.areaId, config.stepId);

            // The camera, trigger and UI steps below run only after the coroutine resumes from the
            // status change it yields.
            yield return ChangeFlag;

            Transform trans = SelbeRix.Common.MonoBehaviourSingleton<NavigationPointManager>.GetInstance().GetNavPoint(publicTrigger.focusId);
            if(trans != null)
            {
                CameraController.instance.MoveToPos(trans.position, true);
            }
            // A scaleValue of 0 keeps the current zoom.
            if (publicTrigger.scaleValue != 0)
            {
                CameraController.instance.AutoScale(publicTrigger.scaleValue);
            }
            ChangeTrigger();
            // With appearances, index 0 is preselected and the panel's picker finishes the flow.
            // Without them, the building is split into its group and the area is completed here,
            // which releases select and map input.
            if(config.has_appearance)
            {
                SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.SetSelectAppearance(0, publicTrigger.buildingId, false);
                if (SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.UIManager>.GetInstance().GetUI<SelbeRix.UIPublicEdit>("p_publicEditPanel"))
                {
                    SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.UIManager>.GetInstance().GetUI<SelbeRix.UIPublicEdit>("p_publicEditPanel").StartSelect();
                }
            }
            else
            {
                SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.DevideBuildingGroupIndex(publicTrigger.buildingId, null);
                publicArea.PublicComplete(publicTrigger.id);
                select = false;
                ChangeTrigger();
                MapManager.IgnoreOperation = false;
            }
        }
    }

    public void OnCancelSelect()
    {
        select = false;
        ChangeTrigger();
        SelbeRix.Config.PBBuildingConfig config = SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.GameConfigManager>.instance.GetISheetById<SelbeRix.Config.PBBuildingConfig>(publicTrigger.buildingId);
        // Returns the map to the step before the building's configured one, for example from step
        // 3 to step 2, which undoes the preview from ChangePublicArea. It then turns the area's
        // triggers back on.
        SelbeRix.Common.MonoBehaviourSingleton<MapManager>.instance.ChangeMapStatusStep(config.areaId, config.stepId - 1);
        SelbeRix.Common.MonoBehaviourSingleton<MapManager>.GetInstance().ChangeTriggerState(areaId, true);
        MapManager.IgnoreOperation = false;
        SelbeRix.Common.ClientEvents.ClientEventManager.GetInstance().PushEvent(SelbeRix.UIBase.EventType.CancelPutElement);
    }

    public void OnSelectAppearance()
    {
        if(publicTrigger == null)
        {
            DebugWrapper.GetInstance().LogError("publicTrigger is null");
            return;
        }
        // Completes in the same way as the no-appearance branch of ChangePublicArea, but leaves
        // select and the bubble unchanged.
        SelbeRix.Common.MonoBehaviourSingleton<BuildingManager>.instance.DevideBuildingGroupIndex(publicTrigger.buildingId, null);
        publicArea.PublicComplete(publicTrigger.id);
        MapManager.IgnoreOperation = false;
        SelbeRix.Common.ClientEvents.ClientEventManager.GetInstance().PushEvent(SelbeRix.UIBase.EventType.EndPutElement);
    }
}
