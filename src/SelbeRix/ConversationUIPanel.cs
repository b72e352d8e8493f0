/*
 * Plays a scripted conversation step by step. OnEnable reads the last panel parameter, either a
 * DialogNode or a ConversationUIPanelData that also names a task. SetDialogData loads the steps,
 * the background and the actors into slots, and PlayNextTalk advances to the next playable step.
 * Player input arrives through OnClickNext, OnSkipConversation and OnOptionSelected.
 * OnTalkStepDone clears the printing flag, pops task tips, runs the chest and key effects and
 * shows options. The chosen option becomes m_DialogGroup, which filters later steps by
 * option_group. When the steps run out, EndConversation reports the finish and deactivates the
 * panel.
 */
using GameLogic;
using GameLogic.UIControl;
using Google.Protobuf;
using Google.Protobuf.Collections;
using LuaFramework;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Common.ClientEvents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SelbeRix
{
    public class ConversationUIPanel:UIPanelBase
    {
        public RawImage m_FullBackground;
        public RawImage m_LeftBackground;
        public RawImage m_RightBackground;
        public GameObject m_BoxObj;
        public GameObject m_KeyObj;
        public ConversationChest m_ChestContent;
        public GameObject m_ChestOpenVFX;
        public GameObject m_ChestCloseVFX;
        public GameObject m_ClosedBoxObj;
        public RawImage m_MapPieceBig;
        public GameObject m_InteractiveOption;
        public GameObject[] m_InteractiveHiddenList;
        /// <summary>
        /// Actor slots: step.pos_index and each extra actor's m_PosIndex index this list directly,
        /// and SetDialogData fills slot i from actors[i].
        /// </summary>
        public List<ConversationActor> m_ConversationBox;
        public UnityEngine.UI.Text[] m_OptionText;
        public DG.Tweening.DOTweenAnimation m_AnimOptionShow;
        public DG.Tweening.DOTweenAnimation m_AnimOptionHide;
        /// <summary>
        /// Set by PlayNextTalk and cleared by OnTalkStepDone; while it is set, a click that is not
        /// finishing the typewriter does nothing.
        /// </summary>
        bool m_TextPrinting = false;
        /// <summary>
        /// The selected option; steps with option_group 0 always play, and any other group plays
        /// only when it equals this value.
        /// </summary>
        int m_DialogGroup = 0;
        SelbeRix.Config.PBDialogFragment m_DialogData = null;
        List<SelbeRix.Config.PBDialogStep> m_DialogSteps = null;
        /// <summary>
        /// SetDialogData sets this to -1 so the first PlayNextTalk lands on step 0.
        /// </summary>
        int m_CurrentStepIndex = 0;
        ConversationActor m_TakingActor = null;
        List<ConversationActor> m_ExtendActors = new List<ConversationActor>();
        RawImage m_CurrentBackground;
        /// <summary>
        /// Captured on enable and used as the destination of the box's fly-in tween.
        /// </summary>
        Vector3 _boxOriginPos = Vector3.zero;
        /// <summary>
        /// Stays -1 unless a ConversationUIPanelData supplies a task id.
        /// </summary>
        private int m_TaskId = -1;
        private PlayerTask m_CurTask;

        #region Unity Func

        /// <summary>
        /// True when the current step carries an option node; a missing step list or an
        /// out-of-range index, such as -1 before the first step, gives false.
        /// </summary>
        bool HasOptionFollowed()
        {
            if (m_DialogSteps == null) return false;
            if (m_CurrentStepIndex < 0 || m_CurrentStepIndex >= m_DialogSteps.Count) return false;
            return null!=m_DialogSteps[m_CurrentStepIndex].m_OptionNode;
        }

        /// <summary>
        /// True only when the current step has a non-empty m_TipTasks list.
        /// </summary>
        bool HasNewTaskTip()
        {
            if (m_DialogSteps == null) return false;
            if (m_CurrentStepIndex < 0 || m_CurrentStepIndex >= m_DialogSteps.Count) return false;
            return null!=m_DialogSteps[m_CurrentStepIndex].m_TipTasks && m_DialogSteps[m_CurrentStepIndex].m_TipTasks.Count>0;
        }

        private void OnEnable()
        {
            // Slots are cleared before the parameter check, so an enable without a parameter still
            // leaves them empty.
            foreach (ConversationActor actorEntry in m_ConversationBox)
            {
                actorEntry.ClearCharacterData();
            }

            var param = LogicSingleton<UIPanelManager>.GetInstance().GetLastParam();
            if (param == null)
            {
                return;
            }
            _boxOriginPos = m_BoxObj.transform.localPosition;
            m_BoxObj.SetActive(false);
            m_KeyObj.SetActive(false);
            // The chest container is the grandparent of m_ChestContent and stays hidden until a
            // step opens the chest.
            m_ChestContent.transform.parent.parent.gameObject.SetActive(false);

            // moveOtherRole is false, so no enter events fire for actors that are not set up yet.
            ShowOptionView(false, false);
            m_DialogGroup = 0;
            m_TakingActor = null;
            m_ExtendActors.Clear();
            TaskLogic.DialogNode dialogNode = null;
            if (param is TaskLogic.DialogNode)
            {
                dialogNode = param as TaskLogic.DialogNode;
            }
            else if (param is ConversationUIPanelData)
            {
                // The task id and task are kept so the chest can show that task's content.
                m_TaskId = (param as ConversationUIPanelData).m_TaskId;
                dialogNode = (param as ConversationUIPanelData).m_DialogData;
                m_CurTask = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.GetPlayerTask(m_TaskId);
            }
            SetDialogData(dialogNode);

            // Logged at index -1 with no click, before the first step plays.
            MonoBehaviourSingleton<BIManager>.instance.LogDialogue(m_DialogData.dialog_id, m_CurrentStepIndex, eDialogueClick.None);
            PlayNextTalk();
        }

        private void OnDisable()
        {
            foreach (ConversationActor actorEntry in m_ConversationBox)
            {
                actorEntry.ClearCharacterData();
            }
            m_DialogData = null;
        }

        public void SetDialogData(TaskLogic.DialogNode dialogNode)
        {
            m_DialogData = dialogNode.m_DialogData;
            m_CurrentStepIndex = -1;

            m_DialogSteps = dialogNode.m_DialogData.steps;

            // All three backgrounds are cleared first, so an image from an earlier conversation
            // never stays visible.
            m_FullBackground.texture = null;
            m_LeftBackground.texture = null;
            m_RightBackground.texture = null;
            m_FullBackground.gameObject.SetActive(false);
            m_LeftBackground.gameObject.SetActive(false);
            m_RightBackground.gameObject.SetActive(false);

            if (null != dialogNode.m_BackgroundImage)
            {
                // The node's position value selects which of the three RawImages shows the image.
                switch (dialogNode.m_BackgoundImgPos)
                {
                    case TaskLogic.DialogNode.EBackgoundImgPos.Backgroud_FullScreen:
                        {
                            m_CurrentBackground = m_FullBackground;
                        }
                        break;
                    case TaskLogic.DialogNode.EBackgoundImgPos.Backgroud_LeftAligned:
                        {
                            m_CurrentBackground = m_LeftBackground;
                        }
                        break;
                    case TaskLogic.DialogNode.EBackgoundImgPos.Backgroud_RightAligend:
                        {
                            m_CurrentBackground = m_RightBackground;
                        }
                        break;
                    default:
                        {
                            m_CurrentBackground = null;
                        }
                        break;
                }

                m_CurrentBackground.texture = dialogNode.m_BackgroundImage;
                m_CurrentBackground.gameObject.SetActive(true);
            }

            for (int i = 0; i < m_ConversationBox.Count; i++)
            {
                // Slots past the actor count stay as cleared in OnEnable, and a null character
                // node leaves its slot empty.
                if (i >= m_DialogData.actors.Count) break;
                var charData = m_DialogData.actors[i].m_CharNode;
                if (null == charData) continue;

                m_ConversationBox[i].InitCharacterData(charData);
            }
        }

        public void OnSkipConversation()
        {
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Task_HideNewTaskTip, true);
            // While an option list is pending, skipping does nothing.
            if (HasOptionFollowed())
            {
                return;
            }

            // On a step with a new task tip, the first skip finishes the typewriter, and later
            // skips are ignored until the step's text is done.
            if (HasNewTaskTip())
            {
                if (m_TakingActor.IsWritting())
                {
                    m_TakingActor.EndTypewritting();
                    return;
                }
                else if (m_TextPrinting)
                {
                    return;
                }
            }

            MonoBehaviourSingleton<BIManager>.instance.LogDialogue(m_DialogData.dialog_id, m_CurrentStepIndex, eDialogueClick.Skip);

            // With skip set, PlayNextTalk jumps ahead to the next step that has options or a task
            // tip.
            PlayNextTalk(true);
        }

        public void OnClickNext()
        {
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Task_HideNewTaskTip, true);
            if (HasOptionFollowed())
            {
                return;
            }
            // The first click finishes the typewriter text, and a click during m_TextPrinting is
            // ignored; only a click after the step is done advances. m_TakingActor must already be
            // set by an earlier PlayNextTalk.
            if (m_TakingActor.IsWritting())
            {
                m_TakingActor.EndTypewritting();
                return;
            }
            else if (m_TextPrinting)
            {
                return;
            }

            MonoBehaviourSingleton<BIManager>.instance.LogDialogue(m_DialogData.dialog_id, m_CurrentStepIndex, eDialogueClick.Next);

            PlayNextTalk();
        }

        #endregion

        #region Talk Func

        void PlayNextTalk(bool skip=false)
        {
            PBDialogStep step = null;
            // The inner loop advances the index and, when skipping, keeps going until a step has
            // options or a tip. The outer loop then passes over steps from another option group.
            // Example: with m_DialogGroup 2 and steps in groups 0, 1, 2, step 0 plays, then step 1
            // is passed over and step 2 plays. Running past the last step ends the conversation.
            do
            {
                do {
                    m_CurrentStepIndex++;
                    if (m_CurrentStepIndex >= m_DialogSteps.Count)
                    {
                        EndConversation();
                        return;
                    }
                    step = m_DialogSteps[m_CurrentStepIndex];
                }
                while (skip && !HasOptionFollowed() && !HasNewTaskTip());
            }
            while (step.option_group != 0 && step.option_group != m_DialogGroup);
            // The previous speaker and extra actors are kept to decide who steps aside and who
            // rejoins.
            var lastTaking = m_TakingActor;
            var lastExtendActors = m_ExtendActors;
            m_TakingActor = m_ConversationBox[step.pos_index];
            m_ExtendActors = new List<ConversationActor>();
            for (int i = 0; i < step.m_ExtendActors.Count; i++)
            {
                m_ExtendActors.Add(m_ConversationBox[step.m_ExtendActors[i].m_PosIndex]);
            }
            DebugWrapper.GetInstance().Log("talktalkaltk step " + m_CurrentStepIndex + " pos " + step.pos_index);
            bool taking_change = lastTaking != m_TakingActor;
            // The previous speaker waits aside only if the speaker changed and it is not among the
            // new extra actors; if it is among them, it joins as an extra actor.
            if (null != lastTaking && taking_change && !m_ExtendActors.Contains(lastTaking))
            {
                lastTaking.WaitAside();
            }
            else if (m_ExtendActors.Contains(lastTaking))
            {
                lastTaking.JoinDialogAsExtendActor();
            }

            // Earlier extra actors that are absent from the new list wait aside, and the rest
            // rejoin as extra actors.
            for (int i = 0; i < lastExtendActors.Count; i++)
            {
                if (null != lastExtendActors[i] && !m_ExtendActors.Contains(lastExtendActors[i]))
                {
                    lastExtendActors[i].WaitAside();
                }
                else
                {
                    lastExtendActors[i].JoinDialogAsExtendActor();
                }
            }

            m_TakingActor.CharacterTalk(step, taking_change);
            // Index i matches m_ExtendActors to step.m_ExtendActors, so each extra actor plays its
            // own expression animation.
            for (int i = 0; i < m_ExtendActors.Count; i++)
            {
                m_ExtendActors[i].ExtendCharaterTalk(step.m_ExtendActors[i].m_ExprAnimName);
            }

            m_TextPrinting = true;

            // An option step that also has words sends every actor that is neither speaking nor
            // extra out of the scene; hiding the options later brings them back through
            // OtherRoleEnter.
            if (step.HasOptions() && !string.IsNullOrEmpty(step.words))
            {
                OtherRoleExit();
            }
        }

        public void PlayTalkAnim()
        {
            // Pushes E_Task_DialogAnim with the current step when it names an animated character;
            // any exception is logged as a warning and then rethrown.
            try
            {
                var step = m_DialogSteps[m_CurrentStepIndex];
                if (step.m_AnimChar != null)
                {
                    UIPanelManager.PushClientEvent(NetManagertoLua.GameEventID.E_Task_DialogAnim, false, new object[] { step });
                }
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogWarning(e);
                throw;
            }
        }

        public void OnTalkStepDone()
        {
            m_TextPrinting = false;
            var step = m_DialogSteps[m_CurrentStepIndex];
            LogicSingleton<ConversationManager>.GetInstance().PopupTaskTip(step.m_TipTasks);
            ChestAndKey(step);
            if (null!=step.m_OptionNode)
            {
                ShowOptionView(true);
                var option_list = step.m_OptionNode.m_OptionData.options;
                // Only as many options as there are m_OptionText labels get text; any further
                // options are not shown.
                for (int i = 0; i < option_list.Count; ++i)
                {
                    if (i >= m_OptionText.Length) break;
                    var optionEntry = option_list[i];
                    m_OptionText[i].text = optionEntry.option_words;
                }

                if (m_AnimOptionShow != null)
                {
                    m_AnimOptionShow.DORestart();
                }
            }
        }

        void ChestAndKey(PBDialogStep step)
        {
            // m_ShowBox 1 flies the box from the fixed point (135, 258) at 0.3 scale to its
            // original position at full scale over 2 seconds with OutBack easing. -1 hides it, and
            // any other value leaves it unchanged. The key follows the same 1 and -1 rule, growing
            // from zero scale.
            if (step.m_ShowBox == 1)
            {
                m_BoxObj.transform.localPosition = new Vector3(135.0f, 258.0f, 0f);
                m_BoxObj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                m_BoxObj.SetActive(true);
                var seq = DG.Tweening.DOTween.Sequence();
                seq.Join(m_BoxObj.transform.DOLocalMove(_boxOriginPos, 2f));
                seq.Join(m_BoxObj.transform.DOScale(1f, 2f));
                seq.easeType = DG.Tweening.Ease.OutBack;
            }
            else if (step.m_ShowBox == -1)
            {
                m_BoxObj.SetActive(false);
            }

            if (step.m_ShowKey == 1)
            {
                m_KeyObj.SetActive(true);
                m_KeyObj.transform.localScale = Vector3.zero;
                var tw = m_KeyObj.transform.DOScale(1f, 2f);
                tw.easeType = DG.Tweening.Ease.OutBack;
            }
            else if (step.m_ShowKey == -1)
            {
                m_KeyObj.SetActive(false);
            }

            // Opening the chest shows the container, the close effect and the closed box. The
            // first click removes its own handler so it cannot run twice, spawns a copy of the
            // open effect at the template's place and hides the closed box. After 2 seconds the
            // content appears, filled from the current task if there is one. After 2 more seconds
            // the content, the close effect and the effect copy go away, and the map piece scales
            // in. Once that tween completes, one more click hides the container and the map piece.
            if (step.m_OpenChest == 1)
            {
                m_ChestContent.transform.parent.parent.gameObject.SetActive(true);
                m_ChestCloseVFX.SetActive(true);
                m_ClosedBoxObj.SetActive(true);
                SuperScrollView.ClickEventListener.Get(m_ChestContent.transform.parent.parent.gameObject).SetClickEventHandler((obj)=>
                {
                    SuperScrollView.ClickEventListener.Get(m_ChestContent.transform.parent.parent.gameObject).SetClickEventHandler(null);
                    var openVFX = Instantiate(m_ChestOpenVFX);
                    openVFX.transform.parent = m_ChestOpenVFX.transform.parent;
                    openVFX.transform.localScale = m_ChestOpenVFX.transform.localScale;
                    openVFX.transform.localPosition = m_ChestOpenVFX.transform.localPosition;
                    openVFX.SetActive(true);
                    m_ClosedBoxObj.SetActive(false);
                    JacobGames.SuperInvoke.SuperInvoke.Run(2f, () => 
                    {
                        m_ChestContent.gameObject.SetActive(true);
                        if (m_CurTask != null)
                        {
                            m_ChestContent.SetContent(m_CurTask);
                        }
                     JacobGames.SuperInvoke.SuperInvoke.Run(2f, () => 
                     {
                         m_ChestContent.gameObject.SetActive(false);
                         m_ChestCloseVFX.SetActive(false);
                         DestroyImmediate(openVFX);

                         m_MapPieceBig.gameObject.SetActive(true);
                         m_MapPieceBig.transform.localScale = Vector3.zero;
                         var tw = m_MapPieceBig.transform.DOScale(1f, 2f);
                         tw.easeType = DG.Tweening.Ease.OutBack;
                         tw.onComplete = () => {
                             SuperScrollView.ClickEventListener.Get(m_ChestContent.transform.parent.parent.gameObject).SetClickEventHandler((obj0) =>
                             {
                                 DebugWrapper.GetInstance().Log("ChestOpen Clicked");
                                 m_ChestContent.transform.parent.parent.gameObject.SetActive(false);
                                 m_MapPieceBig.gameObject.SetActive(false);
                                 SuperScrollView.ClickEventListener.Get(m_ChestContent.transform.parent.parent.gameObject).SetClickEventHandler(null);
                             });
                         };
                     });
                    });
                });
            }
        }

        IEnumerator WaitForNextTalk(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            var step = m_DialogSteps[m_CurrentStepIndex];
        }

        void EndConversation()
        {
            // The background texture (if any) and the finish event with the dialog id are pushed
            // only when dialog data is present.
            if (m_DialogData != null)
            {
                if (m_CurrentBackground != null)
                {
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Offer_SetTexture, false, 0f, new object[] { m_CurrentBackground.texture });
                }
                UIPanelManager.PushClientEvent(NetManagertoLua.GameEventID.E_Task_FinishConversation, true, new object[] { m_DialogData.dialog_id });
            }
            // Deactivating runs OnDisable, which clears the actor slots and the dialog data.
            gameObject.SetActive(false);

            if (GameManager.TutorialState != eTutorialState.None)
            {
                // During a tutorial, the final selected group is also reported.
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Tutorial_SelectOption, true, 0f, new object[] { m_DialogGroup });
            }
        }

        #endregion

        public void OnOptionSelected(int choice)
        {
            ShowOptionView(false);
            // The choice becomes the group that filters the following steps in PlayNextTalk.
            m_DialogGroup = choice;
            var optionNode = m_DialogSteps[m_CurrentStepIndex].m_OptionNode;
            if (null != optionNode)
            {
                // The selection is logged only when the current step has an option node, using
                // that node's dialog id.
                MonoBehaviourSingleton<BIManager>.instance.LogSelection(m_DialogData.dialog_id, optionNode.m_OptionData.dialog_id, choice);
            }
            PlayNextTalk();
        }

        public void ShowOptionView(bool show, bool moveOtherRole=true)
        {
            // With no option object assigned nothing changes, including the hidden list.
            if (null == m_InteractiveOption)
            {
                return;
            }
            m_InteractiveOption.SetActive(show);
            foreach (var goEntry in m_InteractiveHiddenList)
            {
                // Each listed object takes the opposite state of the option view.
                goEntry.SetActive(!show);
            }
            // Hiding the options with moveOtherRole set brings back the actors that OtherRoleExit
            // sent away.
            if (moveOtherRole && !show)
            {
                OtherRoleEnter();
            }
        }
        void OtherRoleExit()
        {
            foreach (var actorEntry in m_ConversationBox)
            {
                // Only actors that are neither the speaker nor an extra actor are sent out.
                if (m_TakingActor != actorEntry && !m_ExtendActors.Contains(actorEntry))
                {
                    actorEntry.m_ExitSceneEvent.Invoke();
                }
            }
        }

        void OtherRoleEnter()
        {
            foreach (var actorEntry in m_ConversationBox)
            {
                if (m_TakingActor != actorEntry && !m_ExtendActors.Contains(actorEntry))
                {
                    actorEntry.m_EnterSceneWithoutCallBackEvent.Invoke();
                }
            }
        }
    }
}
