/*
 * Shows one public area as a selectable list entry with a progress slider. Init loads the area's
 * config and saved milestone, shows the progress, registers the area's triggers and wires the
 * click callback. PublicComplete raises the target milestone by the trigger's amount, records the
 * completion in MapLogic, unregisters that trigger and registers the area's triggers again.
 * UpdateSlider counts the shown milestone up one at a time, and reaching 100 during that count
 * grants the area's reward.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.View;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRix.BI;
using LuaFramework;

namespace SelbeRix
{
    public class PublicAreaElement : MonoBehaviour
    {
        public int areaId;
        public Sprite sprite_Press;
        public Sprite sprite_Normal;
        public Image image_Select;
        public Button select;
        public Text area_Text;
        public Slider progress;
        public Text progress_Text;
        public Transform focus;
        public bool selected;
        /// <summary>
        /// The milestone value shown, as a percentage.
        /// </summary>
        private int currentMilestone;
        /// <summary>
        /// The value the current count-up is heading for.
        /// </summary>
        private int targetMilestone;
        private Coroutine sliderRoutine;
        private bool countingUp;
        private PBPublicAreaConfig config;
        public PBPublicAreaData data;
        // Use this for initialization
        public void Start()
        {

        }

        public void Init(int id, Action<PublicAreaElement> onClick)
        {
            this.areaId = id;
            this.config = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBPublicAreaConfig>(id);
            area_Text.text = config.name;
            currentMilestone = LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetPublicAreaMilestone(id);
            // Both start at the saved milestone, so no count-up runs on Init.
            targetMilestone = currentMilestone;
            InitMilestone();
            focus = MonoBehaviourSingleton<NavigationPointManager>.instance.GetNavPoint(config.focusPoint);

            RegisterTriggers();

            // Old listeners are removed so repeated Init calls do not stack click handlers.
            select.onClick.RemoveAllListeners();
            select.onClick.AddListener(() => {
                onClick(this);
                Util.PlayEffSound("button_click");
            });
            gameObject.SetActive(true);
        }

        void RegisterTriggers()
        {
            var triggerDict = LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetAreaTriggers(areaId);
            // Each trigger id that has a PublicTrigger is registered to this area; ids without one
            // are skipped.
            foreach (var tigger_temp in triggerDict)
            {
                PublicTrigger trigger = MonoBehaviourSingleton<BuildingManager>.instance.GetPublicTrigger(tigger_temp);
                if (trigger != null)
                {
                    trigger.RegisterTriggerArea(this);
                }
            }
        }

        public void InitMilestone()
        {
            progress.value = (float)currentMilestone;
            // For example, a milestone of 45 sets the slider to 45 and the text to "45%".
            progress_Text.text = string.Format("{0}%", currentMilestone.ToString());
            // Runs only when the count-up reaches 100, not when Init loads an area already at 100.
            if (countingUp && currentMilestone == 100)
            {
                GetReward();
            }
        }

        private void GetReward()
        {
            // Moves the camera to the focus point found in Init and locks it there.
            CameraController.GetInstance().MoveToPos(focus.position, true, null, false);
            CameraController.GetInstance().LockCamera(true);
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIPublicEdit>("p_publicEditPanel").ClosePanel();
            AddReward();
            // The amount shown comes from the first reward, so the config needs at least one
            // reward.
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("UIMilestoneComplete", new UIMilestoneComplete.UIMilestoneCompleteData(UIMilestoneComplete.EContinueType.RibbonCutting, 
                EItemType.Item_Coin, this.config.rewards[0].num, string.Empty, this.config.id, 0));
        }

        private void AddReward()
        {
            if (config != null)
            {
                foreach (var reward in config.rewards)
                {
                    // Only coin rewards are added here; other reward types are ignored.
                    switch (reward.type)
                    {
                        case SelbeRix.Config.ERewardType.ERT_Currency_Coin:
                            {
                                PlayerDataProxy.AddGold(reward.num);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public void UpdateMilestone(int value)
        {
            // The running count-up is stopped so only one runs, and the new one continues from
            // currentMilestone.
            if (sliderRoutine != null)
            {
                StopCoroutine(sliderRoutine);
            }
            sliderRoutine = StartCoroutine(UpdateSlider(value));
        }

        IEnumerator UpdateSlider(int value)
        {
            // After a 0.5 second delay the value rises by 1 every 0.05 seconds; going from 40 to
            // 60 takes 20 ticks, about 1 second.
            yield return new WaitForSeconds(0.5f);
            while (currentMilestone < value)
            {
                currentMilestone++;
                // The flag is set only for this call, so InitMilestone grants the reward only
                // during a count-up.
                countingUp = true;
                InitMilestone();
                countingUp = false;
                yield return new WaitForSeconds(0.05f);
            }
        }

        public void SelectPublicArea(bool state)
        {
            selected = state;
            image_Select.sprite = state ? sprite_Press : sprite_Normal;
            // An unselected entry is shown at 0.9 scale.
            transform.localScale = state ? Vector3.one : Vector3.one*0.9f;
            MonoBehaviourSingleton<MapManager>.GetInstance().ChangeTriggerState(this.areaId, state);
        }

        public void PublicComplete(int triggerId)
        {
            PBPublicTrigger config = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBPublicTrigger>(triggerId);
            int addValue = config.milestone;
            // The new target adds the trigger's milestone to the highest target so far, so a
            // count-up that is still running keeps its progress.
            targetMilestone = Math.Max(targetMilestone, currentMilestone) + addValue;
            // Example: with target 50, current 45 and a trigger milestone of 20, the new target is
            // 70.
            UpdateMilestone(targetMilestone);
            LogicSingleton<PlayerLogic>.GetInstance().MapLogic.CompletePublicAreaTrigger(this.config.id, config.id);

            LogicSingleton<PlayerLogic>.GetInstance().MapLogic.ConfirmMapStatus();

            MonoBehaviourSingleton<BuildingManager>.instance.UnregisterPublicTrigger(triggerId);

            // Outside a tutorial, the area's trigger state is switched on again.
            if (GameManager.TutorialState == eTutorialState.None)
            {
                MonoBehaviourSingleton<MapManager>.GetInstance().ChangeTriggerState(areaId, true);
            }

            // Registers the area's triggers again now that the completed one is unregistered.
            RegisterTriggers();
        }
    }
}
