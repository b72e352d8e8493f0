/*
 * A milestone reward popup. OnShow takes one UIMilestoneCompleteData, hides both icons and the
 * reward board, and chains Spine animations appear, open and stop_2, revealing the reward when
 * open completes. Tapping continue closes the panel, clears TaskLogic's m_StopAutoRun, opens the
 * next screen chosen by the continue type, runs the data's callback and drops the data. The tap
 * handler is attached in OnShow and removed in OnClose, so it is live only while the panel is
 * shown.
 */
using System;
using DG.Tweening;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using SuperScrollView;
using Framework.Res;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

namespace SelbeRix
{
    public class UIMilestoneComplete : UIBase
    {
        [SerializeField] public SkeletonGraphic m_BoxAnim;
        [SerializeField] public GameObject m_RewardBoard;
        [SerializeField] public GameObject m_TapContinue;
        [SerializeField] public Text m_ItemCount;
        [SerializeField] public Image m_CoinIcon;
        [SerializeField] public Image m_DyeIcon;

        private Action _CloseCallBack;
        private UIMilestoneCompleteData _Data;

        public override void OnClose()
        {
            ClickEventListener.Get(m_TapContinue).SetClickEventHandler(null);
        }

        public override void OnInit()
        {

        }

        public override void OnShow(params object[] param)
        {
            ClickEventListener.Get(m_TapContinue).SetClickEventHandler(RewardPanelClose);
            // param[0] must be the data object: a missing parameter throws
            // IndexOutOfRangeException and a wrong type throws InvalidCastException.
            _Data = (UIMilestoneCompleteData)param[0];

            m_CoinIcon.gameObject.SetActive(false);
            m_DyeIcon.gameObject.SetActive(false);
            m_RewardBoard.SetActive(false);

            // Each SetAnimation on track 0 returns its own TrackEntry, so each Complete handler
            // fires for that entry alone: appear, then open, then SetReward with stop_2.
            m_BoxAnim.AnimationState.SetAnimation(0, "appear", false).Complete += (TrackEntry trackEntry0) =>
            {
                m_BoxAnim.AnimationState.SetAnimation(0, "open", false).Complete += (TrackEntry trackEntry1) =>
                {
                    SetReward();
                    m_BoxAnim.AnimationState.SetAnimation(0, "stop_2", false);
                };
            };

            // Only Task and BluePrint continues are logged to BI with the milestone id.
            if (_Data._CurrentContinueType == EContinueType.Task || _Data._CurrentContinueType == EContinueType.BluePrint)
            {
                BIManager.GetInstance().LogMilestone(_Data._MstId);
            }
        }

        public void SetReward()
        {
            // Only coin and Item_Public have icons. Any other type shows just the count, because
            // OnShow hid both icons.
            switch(_Data._RewardItemType)
            {
                case EItemType.Item_Coin:
                    m_CoinIcon.gameObject.SetActive(true);
                    break;
                case EItemType.Item_Public:
                    m_DyeIcon.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }

            m_ItemCount.text = _Data._RewardItemCount.ToString();
            m_RewardBoard.SetActive(true);
        }

        public override void OnShowAnimFinished()
        {
        }

        private void RewardPanelClose(GameObject go)
        {
            UIManager.GetInstance().CloseUI("UIMilestoneComplete");
            // Auto-run is re-enabled before any follow-up screen is opened.
            LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_StopAutoRun = false;

            switch (_Data._CurrentContinueType)
            {
                case EContinueType.Default:
                    break;
                case EContinueType.Task:
                
                    // The || short-circuits, so a saved id of -1 skips OpenTaskSubMission. The
                    // task panel opens when there is no saved task or the sub-mission fails to
                    // open.
                    if(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_SavedTaskId == -1 ||
                    !LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.OpenTaskSubMission(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_SavedTaskId, true))
                    {
                        LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel("p_taskPanel", null);

                        // The blueprint panel also opens only on this Task fallback, and only when
                        // the player has a PE_NewBluePrint event.
                        if(LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewBluePrint))
                        {
                            UIManager.GetInstance().OpenUI("p_bluePrintPanel");
                        }
                    }
                    break;
                case EContinueType.BluePrint:

                    // With no area id this follows the Task fallback without the blueprint check.
                    // Otherwise the blueprint panel opens in FillItem mode for that area.
                    if(string.IsNullOrEmpty(_Data._BluePrintAreaId))
                    {
                         if(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_SavedTaskId == -1 ||
                        !LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.OpenTaskSubMission(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_SavedTaskId, true))
                        {
                            LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel("p_taskPanel", null);
                        }
                    }
                    else
                    {
                        UIManager.GetInstance().OpenUI("p_bluePrintPanel", UIBluePrint.EOpenType.FillItem, _Data._BluePrintAreaId);
                    }

                    break;
                case EContinueType.RibbonCutting:

                    // The public area id is passed as the ribbon-cutting panel's show parameter.
                    UIManager.GetInstance().OpenUI("p_ribbonCuttingPanel", _Data._PublicAreaId);

                    break;
                default:
                    break;
            }

            if(_Data._CallBack != null)
            {
                // The callback runs after the follow-up screen has been opened.
                _Data._CallBack();
            }

            _Data = null;
        }

        public enum EContinueType
        {
            Default = 0,
            BluePrint = 1,
            RibbonCutting = 2,
            Task = 3,
        }

        public class UIMilestoneCompleteData
        {
            public int _MstId;
            /// <summary>
            /// The initializer is always overwritten by the only constructor.
            /// </summary>
            public EItemType _RewardItemType = EItemType.Item_Coin;
            public int _RewardItemCount;
            public EContinueType _CurrentContinueType;
            public string _BluePrintAreaId;
            public int _PublicAreaId;
            public Action _CallBack;

            /// <summary>
            /// The argument order differs from the field order: mstId comes second to last and
            /// callBack is optional.
            /// </summary>
            public UIMilestoneCompleteData(EContinueType continueType, EItemType rewardItemType, int rewardItemCount, string bluePrintAreaId, int publicAreaId, int mstId, Action callBack = null)
            {
                _CurrentContinueType = continueType;
                _RewardItemType = rewardItemType;
                _RewardItemCount = rewardItemCount;
                _BluePrintAreaId = bluePrintAreaId;
                _PublicAreaId = publicAreaId;
                _MstId = mstId;
                _CallBack = callBack;
            }
        }
    }
}
