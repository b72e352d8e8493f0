/*
 * Drives one character slot in a dialogue scene: a Spine SkeletonGraphic plus a normal dialog box
 * and an options dialog box. InitCharacterData loads the character's skeleton and resets the slot.
 * CharacterTalk then picks and fills a box and does one of three things: starts talking at once,
 * cross-fades to a new expression, or plays an entry event and starts talking after a short
 * SuperInvoke delay. WaitAside and JoinDialogAsExtendActor send the character back behind the
 * speaker, and ClearCharacterData releases it. The flags m_CharacterInside, m_FrontTalker and
 * m_IsOutOfPos persist across calls and decide whether the entry, enlargement and outdoor move
 * happen again.
 */
using DG.Tweening;
using GameLogic.UIControl;
using JacobGames.SuperInvoke;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using SelbeRix.Config;

namespace SelbeRix
{
    public class ConversationActor : MonoBehaviour
    {
        /// <summary>
        /// Local position restored by InitCharacterData and by the return tween in SetBoxEnabled.
        /// </summary>
        public Vector3 m_OriginPos;
        public float m_FadeOutTime = 0.05f;
        public float m_FadeIntTime = 0.05f;
        public float m_ScaleTime = 0.1f;
        public float m_DialogBoxDelayTime = 0.2f;

        public DialogBox m_NormalDialogBox;
        public DialogBox m_OptionalDialogBox;
        /// <summary>
        /// The box currently in use. Switching to the other box sets m_PopOutBox, so the next
        /// StartTalk pops the box out.
        /// </summary>
        DialogBox m_TalkingDialogBox;

        public SkeletonGraphic m_CharAnim;
        public UnityEvent m_AminEnterScene;
        public UnityEvent m_StartTalkEvent;
        public UnityEvent m_WaitAsideEvent;
        public UnityEvent m_ExitSceneEvent;
        public UnityEvent m_EnterSceneWithoutCallBackEvent;
        public DOTweenAnimation m_OutdoorMove;
        public GameObject[] m_DialogBoxObjects;
        [Tooltip("玩家说话时需要放大的倍数")]
        public float m_FrontTalkerScale;

        /// <summary>
        /// Skeleton tint captured in Awake; WaitAside restores it to dim a character who is not
        /// speaking.
        /// </summary>
        private Color m_ShadowColor;
        private int m_CharId;
        /// <summary>
        /// Draw order captured in Awake. A speaker is moved to the last sibling and is returned to
        /// this index when it waits.
        /// </summary>
        private int m_NormalSiblingIndex;
        private TaskLogic.CharacterNode m_CharData;

        private PBDialogStep m_DialogStep;
        private bool m_CharacterInside = false;
        private bool m_FrontTalker = false;
        /// <summary>
        /// Passed to the dialog box's StartTalk. It is true when another character spoke last or
        /// when the box has just changed.
        /// </summary>
        private bool m_PopOutBox = false;
        private bool m_IsOutOfPos = false; // 已经在非默认位置
        public ActorPos m_Pos;

        private string m_LastAnimName;
        /// <summary>
        /// Current expression name, compared with m_LastAnimName to decide whether CharacterTalk
        /// fades the skeleton out and back in.
        /// </summary>
        private string m_SpineAnimName;
        /// <summary>
        /// Delayed StartTalk that follows an entry. It is killed on disable, wait, extend join and
        /// clear, so it cannot fire after any of these.
        /// </summary>
        private IJob _DelayDialogBox;

        void Awake()
        {
            m_ShadowColor = m_CharAnim.color;
            m_NormalSiblingIndex = m_CharAnim.rectTransform.GetSiblingIndex();
        }


        /// <summary>
        /// Must run before the actor talks. It swaps the skeleton asset, reinitialises the skeleton
        /// with no starting animation, resets every talk flag and hides the skeleton until its
        /// first line.
        /// </summary>
        public void InitCharacterData(TaskLogic.CharacterNode charData)
        {			
			m_CharAnim.skeletonDataAsset = charData.m_AnimAvatar;
			m_CharAnim.startingAnimation = string.Empty;
			m_CharAnim.Initialize (true);
            m_CharData = charData;
            if (null != m_NormalDialogBox)
            {
                m_NormalDialogBox.FillNameBox(charData, false);
            }
            m_CharId = charData.m_TmpCharId;

            m_CharacterInside = false;
            m_IsOutOfPos = false;
            m_FrontTalker = false;
            m_LastAnimName = "";
            m_SpineAnimName = "";
            m_CharAnim.gameObject.SetActive(false);
            gameObject.transform.localPosition = m_OriginPos;
        }

        /// <summary>
        /// Used for extra actors that only show an expression. It records the animation name and
        /// shows the skeleton; on first appearance it also plays the animation and fires the enter
        /// event. No dialog box is touched.
        /// </summary>
        public void ExtendCharaterTalk(string animName)
        {
            m_LastAnimName = m_SpineAnimName;
            m_SpineAnimName = animName;
			m_CharAnim.gameObject.SetActive (true);
			m_CharAnim.color = Color.white;
            if (!m_CharacterInside)
            {		
			    ExtendActorPlayCharAnimation();
                m_AminEnterScene.Invoke();
            }
        }

        /// <summary>
        /// anotherChar is true when the previous line belonged to someone else. If the actor is not
        /// yet inside, its expression plays with a forced-neutral fallback and talking starts after
        /// m_DialogBoxDelayTime. If it is inside and either another character spoke or the
        /// expression is unchanged, it talks at once. If it is inside and the expression changed,
        /// it fades out, then talks and fades back in.
        /// </summary>
        public void CharacterTalk(PBDialogStep dialogStep, bool anotherChar)
        {
            if (dialogStep == null)
            {
                return;
            }
            m_DialogStep = dialogStep;

            m_PopOutBox = anotherChar;
            m_LastAnimName = m_SpineAnimName;
            m_SpineAnimName = m_DialogStep.m_ExprAnimName;

            // The normal box is used only if it exists and the step has no options. Otherwise the
            // options box is used, and its name box is refilled on every line.
            bool normalBoxExist = null != m_NormalDialogBox && !m_DialogStep.HasOptions();
            if (normalBoxExist)
            {
                if (m_TalkingDialogBox != m_NormalDialogBox)
                {
                    m_PopOutBox = true;
                    m_TalkingDialogBox = m_NormalDialogBox; // 换对话操作面板
                }
            }
            else
            {
                m_OptionalDialogBox.FillNameBox(m_CharData, true);
                if (m_TalkingDialogBox != m_OptionalDialogBox)
                {
                    m_PopOutBox = true;
                    m_TalkingDialogBox = m_OptionalDialogBox; // 换对话操作面板
                }
            }

            m_TalkingDialogBox.FillTalkWords(dialogStep);

            // 确保说话的角色显示在最前面
            m_CharAnim.rectTransform.SetAsLastSibling();
            m_CharAnim.gameObject.SetActive(true);
			m_CharAnim.color = Color.white;
            if (m_CharacterInside)
            {
                // For example, "smile" followed by "smile" starts talking at once, while "smile"
                // followed by "angry" from the same speaker goes through the fade.
                if (anotherChar || m_LastAnimName == m_SpineAnimName)
                {
                    StartTalk(); // 另一个角色说话，或者是延续说话
                }
                else if (m_LastAnimName != m_SpineAnimName)
                {
                    AnimCharacterFadeOut();
                }
            }
            else
            {
                PlayCharAnimation(true);
                m_AminEnterScene.Invoke();
                _DelayDialogBox = SuperInvoke.Run(m_DialogBoxDelayTime, () =>
                {
                    StartTalk();
                });
            }
        }

        /// <summary>
        /// Enlargement, moving to the front and m_StartTalkEvent happen only when the actor is not
        /// already the front talker, so consecutive lines from one speaker do not re-scale. A step
        /// that has options but empty words keeps the boxes disabled and ends the box's typing. Any
        /// other step enables the boxes and starts typing.
        /// </summary>
        public void StartTalk()
        {
            if (!m_FrontTalker)
            {
                m_CharAnim.rectTransform.SetAsLastSibling();
                m_CharAnim.rectTransform.DOScale(m_FrontTalkerScale, m_ScaleTime);
                m_CharAnim.CrossFadeColor(Color.white, 0, false, true);
                m_StartTalkEvent.Invoke();
            }
            
            m_CharacterInside = true;
            m_FrontTalker = true;
            PlayCharTalking();
            if (m_DialogStep.HasOptions() && string.IsNullOrEmpty(m_DialogStep.words))
            {
                SetBoxEnabled(false); // 只有选项则不开启DialogBox开始说话
                m_TalkingDialogBox.EndTalk();
            }
            else
            {
                SetBoxEnabled(); // 开启DialogBox开始说话
                m_TalkingDialogBox.StartTalk(m_PopOutBox);
            }
        }

        public void AnimCharacterFadeOut()
        {
            // Tweens alpha to 0, then calls AminCharacterFadeIn. That method runs StartTalk, which
            // switches the expression while the character is invisible, and then fades alpha back
            // to 1.
            DOTween.ToAlpha(() => m_CharAnim.color, x => m_CharAnim.color = x, 0, m_FadeOutTime).OnComplete(() =>
            {
                AminCharacterFadeIn();
            });
        }

        public void AminCharacterFadeIn()
        {
            StartTalk();
            DOTween.ToAlpha(() => m_CharAnim.color, x => m_CharAnim.color = x, 1, m_FadeIntTime);
        }

        private void OnDisable()
        {
            if (null != _DelayDialogBox)
            {
                _DelayDialogBox.Kill();
            }
        }

        /// <summary>
        /// Logs using m_CharData, so InitCharacterData must have run first. Cancels any pending
        /// delayed talk, dims the character, restores its draw order and scale, fires the wait
        /// event and disables the boxes.
        /// </summary>
        public void WaitAside()
        {
            DebugWrapper.GetInstance().LogFormat("Char [{0}] wait", m_CharData.m_CharName);
            if (null != _DelayDialogBox)
            {
                _DelayDialogBox.Kill();
            }
            m_CharAnim.color = m_ShadowColor;
            m_CharAnim.rectTransform.SetSiblingIndex(m_NormalSiblingIndex);
            m_CharAnim.rectTransform.DOScale(1, m_ScaleTime);
			m_WaitAsideEvent.Invoke();
            m_FrontTalker = false;
            SetBoxEnabled(false);
        }

        /// <summary>
        /// Does the same as WaitAside except that it keeps the full white colour and fires no
        /// event.
        /// </summary>
        public void JoinDialogAsExtendActor()
        {
            if (null != _DelayDialogBox)
            {
                _DelayDialogBox.Kill();
            }
            m_CharAnim.color = Color.white;
            m_CharAnim.rectTransform.SetSiblingIndex(m_NormalSiblingIndex);

            m_CharAnim.rectTransform.DOScale(1, m_ScaleTime);

            m_FrontTalker = false;
            SetBoxEnabled(false);
        }

        /// <summary>
        /// There are three branches. With no normal box, only the options box is toggled. For a
        /// step with options, the normal box is turned off and the options box is set to enable.
        /// Otherwise the normal box is set to enable and the options box is turned off.
        /// </summary>
        public void SetBoxEnabled(bool enable = true)
        {
            if (null == m_NormalDialogBox)
            {
                m_OptionalDialogBox.SetRelateObjectEnabled(enable);
            }
            else if (null != m_DialogStep && m_DialogStep.HasOptions())
            {
                m_NormalDialogBox.SetRelateObjectEnabled(false);
                m_OptionalDialogBox.SetRelateObjectEnabled(enable);

                // At positions eAP_5 and above, showing options plays the OutdoorMove tween once
                // and un-flips the skeleton for eAP_6 and above. m_IsOutOfPos prevents the move
                // from repeating until the character returns.
                if (enable && !m_IsOutOfPos && m_Pos >= ActorPos.eAP_5)
                {
                    if (m_Pos >= ActorPos.eAP_6)
                    {
                        m_CharAnim.Skeleton.FlipX = false;
                    }
                    m_OutdoorMove.DORestartById("OutdoorMove");
                    m_IsOutOfPos = true;
                }
                else if (!enable && m_IsOutOfPos && m_Pos >= ActorPos.eAP_5)
                {
                    if (m_Pos >= ActorPos.eAP_6)
                    {
                        m_CharAnim.Skeleton.FlipX = true;
                    }
                    m_CharAnim.rectTransform.DOLocalMove(m_OriginPos, 0.5f);
                    m_IsOutOfPos = false;
                }
            }
            else
            {
                // Returning from options to the normal box sets FlipX to true for any position
                // from eAP_5 upward and tweens the character back to m_OriginPos.
                if (m_IsOutOfPos && m_Pos >= ActorPos.eAP_5)
                {
                    m_CharAnim.Skeleton.FlipX = true;
                    m_CharAnim.rectTransform.DOLocalMove(m_OriginPos, 0.5f);
                    m_IsOutOfPos = false;
                }
                m_NormalDialogBox.SetRelateObjectEnabled(enable);
                m_OptionalDialogBox.SetRelateObjectEnabled(false);
            }

            // The extra linked objects follow the same enable flag in every branch.
            foreach (var item in m_DialogBoxObjects)
            {
                item.SetActive(enable);
            }
        }

        void PlayCharTalking()
        {
            PlayCharAnimation();
            // After the expression starts, raises a client event that sets the conversation bubble
            // for this character id.
            UIPanelManager.PushClientEvent(NetManagertoLua.GameEventID.E_Task_SetConversionBubble, true, m_CharId);
        }

        /// <summary>
        /// Plays m_SpineAnimName with no fallback. If the skeleton lacks that animation,
        /// FindAnimation gives null and nothing plays.
        /// </summary>
        protected void ExtendActorPlayCharAnimation()
        {
            string animName = m_SpineAnimName;

			var animation = m_CharAnim.SkeletonData.FindAnimation(animName);
			PlayCharAnimation(animation); 
        }
        // 播放表情，强制播放neutral
        protected void PlayCharAnimation(bool forceNeutral = false)
        {
			// Returns early if there is no dialog step. Lookup order is: the step's expression;
			// then, unless forceNeutral is set, GetSpineAnimationName(true, false); then
			// GetSpineAnimationName(true, true). If every lookup fails, it logs a warning and the
			// current animation keeps playing.
			if (m_DialogStep == null) {
				return;
			}
			
            // Re-reads the name from the step, overwriting any name that ExtendCharaterTalk set.
            m_SpineAnimName = m_DialogStep.m_ExprAnimName;
            string animName = m_SpineAnimName;
            var animation = m_CharAnim.SkeletonData.FindAnimation(animName);
            if (animation == null && !forceNeutral)
            {
                DebugWrapper.GetInstance().LogFormat("anim [{0}] not exist for player {1}", animName, m_CharData.m_NickName);
                animation = m_CharAnim.SkeletonData.FindAnimation(m_DialogStep.GetSpineAnimationName(true, false));
            }
            if (animation == null)
            {
                animation = m_CharAnim.SkeletonData.FindAnimation(m_DialogStep.GetSpineAnimationName(true, true));
            }
            if (animation == null)
            {
                Debug.LogWarningFormat("anim [{0}] not exist for player {1}", animName, m_CharData.m_NickName);
                return;
            }
            PlayCharAnimation(animation); 
        }

        IEnumerator CoPlayCharAnimation(Spine.Animation anim)
        {
            TrackEntry trackEntry = m_CharAnim.AnimationState.SetEmptyAnimation(0, 0);
            yield return new WaitForSpineAnimationComplete(trackEntry);
            m_CharAnim.AnimationState.SetAnimation(0, anim, true);
        }


        /// <summary>
        /// Loops the animation on track 0, replacing whatever that track was playing.
        /// </summary>
        void PlayCharAnimation(Spine.Animation anim)
        {
            if (anim == null)
            {
                return;
            }
            m_CharAnim.AnimationState.SetAnimation(0, anim, true);
        }
        void StopCharAnimation()
        {
            if (null == m_CharAnim)
            {
                return; 
            }
            if (m_CharAnim.AnimationState == null)
            {
                return;
            }
            m_CharAnim.AnimationState.ClearTracks();
            if (m_CharAnim.Skeleton == null)
            {
                return;
            }
        }

        /// <summary>
        /// Cancels the pending talk, clears the animation tracks, drops the skeleton asset,
        /// disables the boxes and hides the skeleton. InitCharacterData is needed before this actor
        /// can be used again.
        /// </summary>
        public void ClearCharacterData()
        {
            if (null != _DelayDialogBox)
            {
                _DelayDialogBox.Kill();
            }
            StopCharAnimation();
            m_CharAnim.skeletonDataAsset = null;
            SetBoxEnabled(false);
            m_CharAnim.gameObject.SetActive(false);
        }

		/// <summary>
		/// Uses m_TalkingDialogBox, which only CharacterTalk assigns.
		/// </summary>
		public void EndTypewritting(){
			m_TalkingDialogBox.EndTalk ();
		}

		public bool IsWritting(){
			return m_TalkingDialogBox.IsWritting ();
		}


    }
}
