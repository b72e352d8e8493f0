/*
 * Runs a two-tab panel: one tab lists the player's active quests under a milestone progress bar,
 * the other shows a grid of permit seats. On enable it registers the quest-list and reward-notice
 * handlers, requests the quest list, fills the permit seats, hides parts of the game view, locks
 * the camera and plays the open tween. Each successful list response stores the milestone and
 * quest records and looks up their sheets, then redraws the progress bar and reuses or creates one
 * row per quest. When the open tween ends, visible rows are asked to auto-finish, and a reward
 * notice requests the list again. Closing plays the reverse tween and deactivates the object after
 * 0.4 seconds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using JacobGames.SuperInvoke;

namespace SelbeRix
{
    public class TaskUIPanel : UIPanelBase
    {
        public Toggle tog_Task;
        public Toggle tog_Permit;
        public GameObject panel_Task;
        public GameObject panel_Permit;
        public GameObject closeBtn;

        private DOTweenAnimation[] animations;
        private CanvasGroup canvasGroup;

        public List<GameObject> m_GiftObjList;
        public Text m_MilestoneTitle;
        public Slider m_MilestonePercentSlider;
        public Text m_MilestonePercentText;
        public bool m_AutoFinish = false;

        public List<GameObject> m_QuestElements;
        public GameObject m_ComingSoon;

        /// <summary>
        /// Milestone sheet and record, replaced on each successful list response;
        /// RefreshMilestoneInfo stops early while either is null.
        /// </summary>
        [SerializeField]
        private PBTaskSheet m_MstSheet = null;
        [SerializeField]
        private PBTaskRecord m_MstRecord = null;
        /// <summary>
        /// Kept parallel to m_QuestRecords by index: ReloadQuestList passes m_QuestSheets[i]
        /// together with m_QuestRecords[i].
        /// </summary>
        [SerializeField]
        private List<PBTaskSheet> m_QuestSheets = null;
        [SerializeField]
        private List<PBTaskRecord> m_QuestRecords = null;
        public ScrollRect m_TaskScrollView;
        public GameObject m_TaskElementTemplate;

        protected override void Awake()
        {
            base.Awake();
            canvasGroup = GetComponentInChildren<CanvasGroup>();

            // The children must be named "mask" and "Panel"; if either is missing, Find returns
            // null and GetComponent throws here.
            animations = new DOTweenAnimation[2];
            animations[0] = transform.Find("mask").GetComponent<DOTweenAnimation>();
            animations[1] = transform.Find("Panel").GetComponent<DOTweenAnimation>();

            // Created here because OnListResponse clears and refills it on every response.
            m_QuestSheets = new List<PBTaskSheet>();

            // Each toggle shows or hides its own panel and plays the click sound on every change,
            // both on and off.
            tog_Task.onValueChanged.AddListener(a => {
                panel_Task.SetActive(a);
                LuaFramework.Util.PlayEffSound("button_click");
            });

            tog_Permit.onValueChanged.AddListener(a => {
                panel_Permit.SetActive(a);
                LuaFramework.Util.PlayEffSound("button_click");
            });
            // Closes the panel when a task behaviour move starts; OnDisable removes this handler.
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent((uint)NetManagertoLua.GameEventID.E_Task_BehaviorMoveStart, OnStartBehaviorTree);
        }

        private void OnEnable()
        {
            // The handlers are registered before RequestQuestList so that the reply is caught.
            base.OnEnable();
            if (null != closeBtn)
            {
                closeBtn.SetActive(true);
            }
            // add notification
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().RegisterHandler<PBQuestListResponse>(EMessageId.MSG_QuestList_Response, OnListResponse);
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().RegisterHandler<PBQuestRewardNotice>(EMessageId.MSG_QuestReward_Notice, OnRewardNotice);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent((uint)NetManagertoLua.GameEventID.E_Task_BehaviorMoveStart, OnStartBehaviorTree);
            // Scrolling stays Clamped while the rows are rebuilt; ReloadQuestList and
            // OnShowAnimDone switch it back to Elastic.
            m_TaskScrollView.movementType = ScrollRect.MovementType.Clamped;

            RequestQuestList();
            InitPermit();

            // Both tab toggles are shown only when the map logic reports permit data.
            tog_Task.gameObject.SetActive(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.HasPermitData());
            tog_Permit.gameObject.SetActive(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.HasPermitData());
            LuaFramework.Util.PlayEffSound("panel_open");
            //隐藏界面
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnimExStar();
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayCloseSetting();
            MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Task_FinishConversation, true, 0);
            CameraController.GetInstance().LockCamera(true);
            // The forward tween ends in OnShowAnimDone, which starts auto-finishing the rows.
            PlayAnimation();
        }

        /// <summary>
        /// Removing the handlers stops list responses and reward notices from reaching the panel
        /// while it is inactive.
        /// </summary>
        private void OnDisable()
        {
            // remove notification
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().UnRegisterHandler(EMessageId.MSG_QuestList_Response);
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().UnRegisterHandler(EMessageId.MSG_QuestReward_Notice);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent((uint)NetManagertoLua.GameEventID.E_Task_BehaviorMoveStart, OnStartBehaviorTree, true);
        }

        /// <summary>
        /// Always plays the GameView top-right close, but closes the panel only if it is active. It
        /// calls Close directly rather than ClosePanel, so the camera unlock and GameView restore
        /// in ClosePanel do not run on this path.
        /// </summary>
        private void OnStartBehaviorTree(ClientEvent eve)
        {
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayTopRightCloseFromTask();
            if (this.gameObject.activeSelf)
            {
                Close();
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Forward fades the mask to 0.6 alpha and scales Panel to 1 over 0.3 s with an OutBack
        /// overshoot. Reverse fades to 0 and scales to 0 with InBack. Only the forward tween has a
        /// completion callback.
        /// </summary>
        public void PlayAnimation(bool forward = true)
        {
            if(forward)
            {
                transform.Find("mask").GetComponent<Image>().DOFade(0.6f, 0.3f);
                transform.Find("Panel").DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(OnShowAnimDone);
            }
            else
            {
                transform.Find("mask").GetComponent<Image>().DOFade(0f, 0.3f);
                transform.Find("Panel").DOScale(0, 0.3f).SetEase(Ease.InBack);
            }
        }

        /// <summary>
        /// The reverse tween lasts 0.3 s and CloseCoroutine waits 0.4 s before deactivating, so the
        /// tween ends before OnDisable runs.
        /// </summary>
        private void Close()
        {
            PlayAnimation(false);
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_bluePrintPanel");
            LuaFramework.Util.PlayEffSound("panel_close");
            StartCoroutine(CloseCoroutine());
            
        }

        public override void ClosePanel()
        {
            // While TaskLogic.m_TriggerAutoFinishing is set, closing does nothing; ReloadQuestList
            // clears the flag when it hides surplus rows.
            if(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing)
            {
                return;
            }
            
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnimExStar(false);
            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayCloseSetting(false);
            
            CameraController.GetInstance().LockCamera(false);
            Close();
        }

        IEnumerator CloseCoroutine() {
            yield return new WaitForSeconds(0.4f);
            gameObject.SetActive(false);
        }

        public void RequestQuestList()
        {
            // Sends the request with no body; the reply arrives in OnListResponse.
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().SendMessage<PBQuestListRequest>(EMessageId.MSG_QuestList_Request, null);
        }

        public void OnListResponse(PBQuestListResponse response, EMessageCode code)
        {
            // Logs the whole response before the code check, so failed replies are logged too.
            DebugWrapper.GetInstance().Log(string.Format("Task list:   {0}", JsonUtility.ToJson(response)));

            // On failure the previous records and UI are left as they were.
            if (code != EMessageCode.CODE_Success)
            {
                return;
            }
            m_MstRecord = response.milstone;
            m_MstSheet = LogicSingleton<TaskManager>.GetInstance().GetTaskSheet(m_MstRecord.task_id);


            // Sheets are rebuilt from the task ids in list order so that indices match the
            // records.
            m_QuestRecords = response.active_quests;
            m_QuestSheets.Clear();
            for (int i=0;i< m_QuestRecords.Count;i++)
            {
                m_QuestSheets.Add(LogicSingleton<TaskManager>.GetInstance().GetTaskSheet(m_QuestRecords[i].task_id));
            }

            RefreshMilestoneInfo();

            ReloadQuestList();
        }

        private void RefreshMilestoneInfo()
        {
            if (m_MstSheet == null) return;
            m_MilestoneTitle.text = m_MstSheet.GetTaskTitle();

            if (m_MstRecord == null) return;
            
            // sum_total_progress adds up event_num for every sub step. sum_done_progress is the
            // total through the finished steps plus the current step's event_count. Example:
            // event_num 3,5,2, done_step 1, event_count 4: i=0 gives total 3 and done 3; i=1 gives
            // total 8 and done 3+4=7; i=2 gives total 10.
            int sum_done_progress = 0;
            int sum_total_progress = 0;
            int sum_step_progress = 0;

            for (int i=0;i< m_MstSheet.sub_steps.Count; i++)
            {
                sum_total_progress += m_MstSheet.sub_steps[i].event_num;

                if (i < m_MstRecord.done_step)
                {
                    sum_done_progress = sum_total_progress;
                }
                else if (i == m_MstRecord.done_step)
                {
                    sum_done_progress += m_MstRecord.current_step.event_count;
                }                
            }

            // Adds event_num for steps 0 through done_step, capped by total_step, which is the
            // progress at which the current step is complete. In the example above this is 3+5=8.
            for(int i=0;i<= m_MstRecord.done_step && i < m_MstRecord.total_step;i++)
            {
                sum_step_progress += m_MstSheet.sub_steps[i].event_num;
            }

            // Progress saved per milestone task id by the previous refresh (see SetInt below). If
            // it was below 8 and is now at least 8, the current step has just been crossed and
            // auto-run is stopped once for that crossing.
            int last_progress = PlayerPrefs.GetInt("MstProgress-" + m_MstSheet.task_id, 0);

            if (last_progress < sum_step_progress && sum_done_progress >= sum_step_progress)
            {
                DebugWrapper.GetInstance().Log(sum_done_progress.ToString());
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_StopAutoRun = true;
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_FinishStep = true;
            }

            // Integer division truncates: 7*100/10 gives 70. sum_total_progress must be non-zero,
            // so at least one sub step needs a positive event_num.
            int percent = sum_done_progress * 100 / sum_total_progress;

            m_MilestonePercentText.text = string.Format("{0}%", percent);

            m_MilestonePercentSlider.maxValue = sum_total_progress;
            m_MilestonePercentSlider.value = sum_done_progress;

            // last_progress was read before this write, so the checks above and below compare
            // against the value from the previous refresh.
            PlayerPrefs.SetInt("MstProgress-" + m_MstSheet.task_id, sum_done_progress);

            // The first N entries of giftObjList are the last N entries of m_GiftObjList in order,
            // where N is the number of sub steps; m_GiftObjList must hold at least N objects or
            // GetRange throws.
            List<GameObject> giftObjList = new List<GameObject>();
            for (int i=0;i<m_MstSheet.sub_steps.Count;i++)
            {
                giftObjList.AddRange(m_GiftObjList.GetRange(m_GiftObjList.Count - m_MstSheet.sub_steps.Count, m_MstSheet.sub_steps.Count));
            }

            // Markers are placed only while the milestone is unfinished, at x = 980 * cumulative /
            // total. The example gives 294, 784 and 980. Markers for steps already done are
            // hidden.
            if(m_MstRecord.done_step < m_MstSheet.sub_steps.Count)
            {
                int progress = 0;
                for (int i = 0; i < m_MstSheet.sub_steps.Count; i++)
                {
                    progress += m_MstSheet.sub_steps[i].event_num;
                    giftObjList[i].transform.localPosition = new Vector3(980.0f * progress / sum_total_progress, 0, 0);
                    if (i < m_MstRecord.done_step)
                    {
                        giftObjList[i].SetActive(false);
                    }
                    else
                    {
                        giftObjList[i].SetActive(true);
                    }
                }
            }

            // Fires only on the refresh where the milestone first reaches its full total: it stops
            // auto-run and adds a blueprint fill item for the milestone's area.
            if (sum_done_progress == sum_total_progress && last_progress < sum_total_progress)
            {
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_StopAutoRun = true;
                LogicSingleton<PlayerLogic>.GetInstance().MapLogic.AddBluePrintFillItem(m_MstSheet.blueprint_area_id);
            }
        }

        private void ReloadQuestList()
        {
            if (m_TaskElementTemplate == null)
            {
                return;
            }

            if (m_QuestRecords == null)
            {
                return;
            }

            // During the TeachTask tutorial the close button is hidden; OnEnable shows it again.
            if(GameManager.TutorialState == eTutorialState.TeachTask)
            {
                if(null != closeBtn)
                {
                    closeBtn.SetActive(false);
                }
            }

            m_TaskScrollView.movementType = ScrollRect.MovementType.Clamped;

            if (m_QuestRecords.Count <= 0)
            {
                m_ComingSoon.SetActive(true);
            }
            else
            {
                m_ComingSoon.SetActive(false);
            }

            // active tasks;
            for (int i = 0; i < m_QuestRecords.Count; i++)
            {
                if (m_QuestElements.Count <= i)
                {
                    // Instantiate
                    var go = Instantiate(m_TaskElementTemplate, m_TaskElementTemplate.transform.parent);
                    m_QuestElements.Add(go);
                }

                var ele = m_QuestElements[i];
                ele.SetActive(true);
                TaskScrollElement temp = ele.GetComponent<TaskScrollElement>();
                temp.UpdateContent(m_QuestRecords[i], m_QuestSheets[i], m_MstSheet, m_MstRecord);
            }

            // Surplus rows are hidden; the auto-finishing flag is cleared only if at least one
            // surplus row exists.
            for (int i = m_QuestRecords.Count; i < m_QuestElements.Count; i++)
            {
                m_QuestElements[i].SetActive(false);
                LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_TriggerAutoFinishing = false;
            }

            // Reset on every reload, whether or not any quest changed.
            LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_LastFinishedQuestId = -1;

            // The content jumps back to the top while movement is Clamped; Elastic is restored
            // only after one skipped frame.
            m_TaskScrollView.content.localPosition = Vector3.zero;

            SuperInvoke.SkipFrame(() =>
            {
                m_TaskScrollView.movementType = ScrollRect.MovementType.Elastic;
            });
        }

        /// <summary>
        /// A reward notice triggers a fresh list request, which rebuilds the milestone and rows
        /// through OnListResponse.
        /// </summary>
        public void OnRewardNotice(PBQuestRewardNotice notice, EMessageCode code)
        {
            RequestQuestList();
        }

        /// <summary>
        /// Asks every active row that has a TaskScrollElement to auto-finish; inactive rows and
        /// rows without the component are skipped.
        /// </summary>
        void RewardFinishedTask()
        {
            DebugWrapper.GetInstance().Log("RewardFinishedTask");
            foreach (var item in m_QuestElements)
            {
                if (item.active == false)
                {
                    continue;
                }
                TaskScrollElement temp = item.GetComponent<TaskScrollElement>();
                if (null == temp) continue;

                temp.TriggerAutoFinish();
            }
        }

        public void OnShowAnimDone()
        {
            m_TaskScrollView.movementType = ScrollRect.MovementType.Elastic;
            RewardFinishedTask();
        }
        /// <summary>
        /// Seats are pooled and reused across openings of the panel.
        /// </summary>
        List<GameObject> seatPool;
        public GameObject permitSeat;
        public Transform seatContent;
        int SeatCount = 16;
        /// <summary>
        /// Resets the permit content to y 0, then always activates SeatCount (16) seats. Only the
        /// first info.Count seats get Init; later seats stay visible with whatever they held
        /// before, and data past 16 entries is not shown.
        /// </summary>
        void InitPermit()
        {
            contnet_Permit.transform.localPosition = new Vector3(contnet_Permit.transform.localPosition.x, 0, 0);
            if (seatPool == null)
                seatPool = new List<GameObject>();
            var info = LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetPermitDatas();
            for (int i = 0; i < SeatCount;++i)
            {
                GameObject seat = null;
                if (i >= seatPool.Count)
                {
                    seat = GameObject.Instantiate(permitSeat, seatContent);
                    seatPool.Add(seat);
                }
                else
                {
                    seat = seatPool[i];
                }

                if (i < info.Count)
                    seat.GetComponent<PermitSeatElement>().Init(info[i]);
                seat.SetActive(true);
            }
        }
        public Transform contnet_Permit;
    }

}
