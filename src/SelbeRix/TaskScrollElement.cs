/*
 * Fills one task row from a task record and its sheet (title, icon, step toggles, start buttons)
 * and slides the row's "content" child in or out with DOTween. UpdateContent is the entry point,
 * and it reads and writes flags on the shared TaskLogic: m_LastFinishedQuestId, m_FinishStep,
 * m_StopAutoRun and m_TriggerAutoFinishing. When a step has just finished and auto run is stopped,
 * it closes the task panels and opens the milestone-complete screen for the milestone sheet and
 * record, instead of refreshing the buttons. TriggerAutoFinish sets m_TriggerAutoFinishing, which
 * blocks OnClickStartSceneBehavior until the slide-in from ResetContentPosition completes or
 * UpdateContent clears the flag. PlayContentAnimation slides the content out and then sends the
 * confirm-reward trigger event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using SelbeRix.UI;
using SelbeRix.BluePrint;
using DG.Tweening;
using SelbeRix.Tutorial;
using SelbeRix.Common;
namespace SelbeRix
{
    public class TaskScrollElement : MonoBehaviour
    {
        public Image m_TaskIcon;
        public Text m_Description;
        public GameObject m_LeftTime;
        public GameObject m_StartButton;
        public GameObject m_StartButtonNoCost;
        public GameObject m_PayButton;
        public GameObject m_FinishButton;
        public Text m_PayCoins;
        public Text m_PayStarts;
        private PBTaskSheet m_TaskSheet;
        private PBTaskRecord m_TaskRecord;

        public GameObject m_StepRoot;
        public List<GameObject> m_StepToggles;
        public DOTweenAnimation m_FinishAnimation;
        private Tweener _ContentAnimationBefore;
        private Tweener _ContentAnimationAfter;
        public Button _startBtn;
        /// <summary>
        /// Set when this record was unlocked by the quest that just finished. It is consumed either
        /// by collapsing the row (auto-run sheets) or by the slide-in started from
        /// UpdateBottonShow.
        /// </summary>
        private bool m_NeedResetPos = false;

        /// <summary>
        /// Milestone sheet and record, used only to choose the reward and continue type shown on
        /// the milestone-complete screen.
        /// </summary>
        private PBTaskSheet m_MstSheet;
        private PBTaskRecord m_MstRecord;

        public void UpdateContent(PBTaskRecord record, PBTaskSheet sheet, PBTaskSheet mstSheet, PBTaskRecord mstRecord)
        {
            if (record == null|| null == sheet)
                return;

            // A record whose done_pre_task contains the last finished quest id has just been
            // unlocked; -1 means no quest is recorded.
            if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_LastFinishedQuestId != -1 && record != null && record.done_pre_task.Contains(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_LastFinishedQuestId))
            {
                m_NeedResetPos = true;
            }

            // Auto-run sheets are collapsed to scale zero and the flag is cleared, so no slide-in
            // plays for them.
            if (m_NeedResetPos && sheet.auto_run == true)
            {
                m_NeedResetPos = false;
                this.transform.localScale = Vector3.zero;
            }
            else
            {
                this.transform.localScale = Vector3.one;
                // Puts the content child back at its rest position, in case an earlier slide tween
                // left it offset.
                this.transform.Find("content").localPosition = new Vector3(0, 0, 0);
            }

            m_TaskSheet = sheet;
            m_TaskRecord = record;

            m_MstSheet = mstSheet;
            m_MstRecord = mstRecord;


            m_Description.text = sheet.GetTaskTitle();
            m_LeftTime.SetActive(false);

            string taskIcon = string.Format("arts/ui/task/icon/{0}.png", m_TaskSheet.task_icon);
            // The sprite is assigned only when the async load calls back; the result code is not
            // checked.
            MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>(taskIcon, (sprite, code) =>
            {
                m_TaskIcon.sprite = sprite;
            });

            // Only the title and icon are refreshed when there are no sub steps, because the
            // indexing below needs at least one.
            if (sheet.sub_steps.Count == 0)
                return;

            // done_step is used as an index into sub_steps, so it must be smaller than
            // sub_steps.Count.
            int currentStep = record.done_step;
            PBTaskStep curStepSheet = sheet.sub_steps[currentStep];
            m_PayStarts.text = curStepSheet.event_num.ToString();

            // A just-finished step with auto run stopped resets the flags and closes both panels
            // before the milestone screen opens; any other case refreshes the toggles and buttons.
            if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_FinishStep && LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_StopAutoRun)
            {
                if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_FinishStep == true)
                {
                    LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing = false;
                    m_NeedResetPos = false;
                    LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_FinishStep = false;
                    LogicSingleton<UIPanelManager>.GetInstance().HideUIPanel("p_taskPanel");
                    MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_bluePrintPanel");

                    EItemType rewardtype;
                    int showIndex = 0;
                    // For a single-step milestone the last done step is shown: done_step 1 gives
                    // index 0, and done_step 0 also gives 0. For a multi-step milestone, done_step
                    // 2 gives index 2.
                    if (m_MstSheet.sub_steps.Count == 1)
                    {

                        showIndex = m_MstRecord.done_step == 0 ? 0 : m_MstRecord.done_step - 1;
                    }
                    else
                    {
                        showIndex = m_MstRecord.done_step;
                    }

                    // A step reward_type of 0 falls back to the reward type of the whole milestone
                    // sheet.
                    if (m_MstSheet.sub_steps[showIndex].reward_type == 0)
                    {
                        rewardtype = m_MstSheet.reward_type;
                    }
                    else
                    {
                        rewardtype = m_MstSheet.sub_steps[showIndex].reward_type;
                    }

                    // The last step continues to BluePrint with the blueprint area id; earlier
                    // steps continue to Task with an empty string.
                    if (showIndex == m_MstSheet.sub_steps.Count - 1)
                    {
                        MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI(
                     "UIMilestoneComplete", new UIMilestoneComplete.UIMilestoneCompleteData(UIMilestoneComplete.EContinueType.BluePrint, rewardtype,
                     m_MstSheet.sub_steps[showIndex].reward_num,
                     m_MstSheet.blueprint_area_id,
                      0, m_MstSheet.task_id, null));
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("UIMilestoneComplete", new UIMilestoneComplete.UIMilestoneCompleteData(UIMilestoneComplete.EContinueType.Task, rewardtype,
                         m_MstSheet.sub_steps[showIndex].reward_num, string.Empty,
                         0, m_MstSheet.task_id, null));
                    }
                }
            }
            else
            {
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing = false;
                UpdateStepToggle(record);
                UpdateBottonShow(record.current_step, curStepSheet);
            }
        }

        /// <summary>
        /// Hides the step row for tasks with one step or fewer. Otherwise it grows m_StepToggles by
        /// cloning its first entry, so the list needs at least one toggle. Steps before done_step
        /// are on, the current step is on only in Step_ConfirmReward, and later steps are off.
        /// Example: total_step 3, done_step 1, ConfirmReward gives on, on, off. Toggles beyond
        /// total_step stay pooled but hidden.
        /// </summary>
        private void UpdateStepToggle(PBTaskRecord task)
        {
            bool isFinishBuild = task.current_step.step_state == ETaskStepState.Step_ConfirmReward;
            if (task.total_step <= 1)
            {
                m_StepRoot.SetActive(false);
            }
            else
            {
                m_StepRoot.SetActive(true);
                for (int i = 0; i < task.total_step; i++)
                {
                    if (m_StepToggles.Count <= i)
                    {
                        GameObject newState = Instantiate(m_StepToggles[0], m_StepToggles[0].transform.parent);
                        m_StepToggles.Add(newState);
                    }

                    GameObject toggle = m_StepToggles[i];
                    toggle.SetActive(true);
                    Toggle toggleBtn = toggle.GetComponent<Toggle>();
                    if (null == toggleBtn)
                        continue;
                    if (i == task.done_step)
                    {
                        toggleBtn.isOn = isFinishBuild;
                    }
                    else if (i < task.done_step)
                    {
                        toggleBtn.isOn = true;
                    }
                    else
                    {
                        toggleBtn.isOn = false;
                    }
                }

                for (int i = task.total_step; i < m_StepToggles.Count; i++)
                {
                    m_StepToggles[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only Step_Began and Step_ConfirmReward change the buttons; any other state leaves them
        /// as they were.
        /// </summary>
        private void UpdateBottonShow(PBTaskStepRecord stepRecord, PBTaskStep stepSheet)
        {
            switch (stepRecord.step_state)
            {
                case ETaskStepState.Step_Began:
                    m_LeftTime.SetActive(false);
                    _startBtn.interactable = true;
                    // A step that costs event_num shows the paid start button; a cost of 0 shows
                    // the no-cost variant.
                    if (stepSheet.event_num != 0)
                    {
                        m_StartButton.SetActive(true);
                        m_StartButtonNoCost.SetActive(false);
                    }
                    else
                    {
                        m_StartButton.SetActive(false);
                        m_StartButtonNoCost.SetActive(true);
                    }
                    m_PayButton.SetActive(false);
                    m_FinishButton.SetActive(false);

                    // 如果是刚完成的任务
                    if(m_NeedResetPos)
                    {
                        // The slide-in clears m_NeedResetPos when it completes.
                        ResetContentPosition();
                    }

                    break;
                // All buttons are hidden here; TriggerAutoFinish shows the finish button later.
                case ETaskStepState.Step_ConfirmReward:
                    m_LeftTime.SetActive(false);
                    m_StartButton.SetActive(false);
                    m_StartButtonNoCost.SetActive(false);
                    m_PayButton.SetActive(false);
                    m_FinishButton.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Acts only when the current step is in Step_ConfirmReward. The flag it sets makes start
        /// clicks return early until it is cleared.
        /// </summary>
        public void TriggerAutoFinish()
        {
            if (null == m_TaskRecord)
                return;
            PBTaskStepRecord curStep = m_TaskRecord.current_step;
            if (null == curStep)
                return;
            if (curStep.step_state != ETaskStepState.Step_ConfirmReward)
                return;
            m_FinishButton.SetActive(true);
            if (null != m_FinishAnimation)
            {
                m_FinishAnimation.DORestart();
            }
            LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing = true;
        }

        public void OnAnimFinishDone()
        {
            OnConfirmReward();
        }

        public void OnClickFinishBuild()
        {

            OnConfirmReward();
        }

        public void OnConfirmReward()
        {
            // Needs m_TaskRecord, which is set by UpdateContent; the event carries the task id and
            // a value of 1.
            LogicSingleton<UIPanelManager>.GetInstance().PushTriggerEvent(ETriggerEvent.Event_TaskConfirmReward, m_TaskRecord.task_id, 1);

        }

        /// <summary>
        /// Ignored before UpdateContent has run and while an auto finish is in progress. In the
        /// TeachTask tutorial it unlocks the camera and advances the tutorial.
        /// </summary>
        public void OnClickStartSceneBehavior()
        {
            if (m_TaskSheet == null)
                return;

            if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing)
                return;

            if (GameManager.TutorialState == eTutorialState.TeachTask)
            {
                CameraController.GetInstance().LockCamera(false);
                TutorialManager.GetInstance().NextTutorial();
            }

            // Disabled to block repeat clicks. If OpenTaskSubMission fails, UINotEnough opens with
            // OnActiveStartBtn as its callback to re-enable the button.
            _startBtn.interactable = false;
            // 打开子任务
            if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.OpenTaskSubMission(m_TaskSheet.task_id))
            {
                MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_bluePrintPanel");
            }
            else
            {
                MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("UINotEnough", new System.Action(OnActiveStartBtn));
            }
        }

        //激活前往按钮
        public void OnActiveStartBtn() 
        {
            // Re-enabled only while this row is still active.
            if (gameObject.activeSelf)
            {
                _startBtn.interactable = true;
            }
        }


        public void OnClickPayForBuild()
        {
        }
        /// <summary>
        /// Jumps the content to x 1176 and tweens it back to 0 over 0.5 s; on completion it clears
        /// the auto-finish flag and the reset flag.
        /// </summary>
        public void ResetContentPosition()
        {
            this.transform.Find("content").localPosition = new Vector3(1176f, 0, 0);

            _ContentAnimationAfter = this.transform.Find("content").transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f);
            _ContentAnimationAfter.onComplete = () =>
            {
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing = false;
                m_NeedResetPos = false;
                _ContentAnimationAfter = null;
            };
        }

        /// <summary>
        /// Mirrors ResetContentPosition toward x -1176 over 0.5 s, then confirms the reward through
        /// OnAnimFinishDone.
        /// </summary>
        public void PlayContentAnimation()
        {
            _ContentAnimationBefore = this.transform.Find("content").transform.DOLocalMove(new Vector3(-1176, 0, 0), 0.5f);
            _ContentAnimationBefore.onComplete=()=>
            {
                OnAnimFinishDone();
                _ContentAnimationBefore = null;
            };
        }
    }
}
