/*
 * Shows a speech bubble and decides when the bubble task ends. Type 0 shows a text bubble on the
 * chosen character and listens for a next-bubble event that skips the remaining time. Type 1 shows
 * nothing itself, but listens for events that show an image bubble on a given character and that
 * end the task. OnUpdateAction advances a timer each frame. Once the duration passes, it closes
 * the type-0 bubble and pops up task tips, then succeeds 0.2 seconds later. OnEnd removes all
 * three handlers, whichever were registered.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using LitJson;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.DataSheet;
using TaskLogic;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class DialogueBubble : PersistentAction
    {
        /// <summary>
        /// Values other than 0 and 1 show no bubble and register no handlers.
        /// </summary>
        [Tooltip("气泡类型: 0带字气泡 , 1不带字气泡")] public SharedInt _bubbleType;
        [Tooltip("气泡持续时间")]                     public SharedFloat _duration;
        /// <summary>
        /// Passed negated to ShowBubble, so true turns the talking animation off.
        /// </summary>
        [Tooltip("是否同时播放说话动画")]             public SharedBool forbidTalkingAnim;
        [Tooltip("选择说话的角色")]                         public CharacterNode m_Character;
        [Tooltip("气泡内容")]                               public BubbleWord m_Words;
        private CharacterBase characrer;
        private CharacterBase currentTalkingCharacter;
        private float startTime;

        /// <summary>
        /// Seconds of scaled game time since the start, built from Time.deltaTime; NextBubble jumps
        /// it to the duration.
        /// </summary>
        private float time;

        private bool end;
        /// <summary>
        /// Set once the bubble has been closed, which starts the 0.2 second wait before success.
        /// </summary>
        private bool closed;

        public override void OnStartAction()
        {
            end = false;
            closed = false;
            time = 0;
            // Without words, the task succeeds on its first update and registers no handlers.
            if (m_Words == null)
            {
                end = true;
                return;
            }

            if (_bubbleType.Value == 0)
            {
                characrer = MonoBehaviourSingleton<CharacterManager>.instance
                    .GetOrNewCharacter(m_Character.m_TmpCharId);
                if (characrer != null)
                {
                    characrer.ShowBubble(_bubbleType.Value, m_Words.m_Word, m_Words.m_BubbleBox.name,
                        !forbidTalkingAnim.Value);
                }

                // The handlers registered here are unregistered in OnEnd.
                MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(
                    (ushort) EClientEventID.gameviewnextbubble, NextBubble);
            }
            else if (_bubbleType.Value == 1)
            {
                MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(
                    (ushort) EClientEventID.showbubble, ShowImageBubble);

                MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(
                    (ushort) EClientEventID.FinishConversation, FinishConversation);
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            if (end)
                return TaskStatus.Success;
            time += Time.deltaTime;
            // Example with a duration of 3: the task runs until time reaches 3, closes the bubble
            // on that update, and succeeds on the first update after time passes 3.2.
            if (time < _duration.Value)
                return TaskStatus.Running;
            if (!closed)
            {
                // If characrer is null, closed stays false, so the timer path never reaches
                // success.
                if (characrer != null)
                {
                    characrer.CloseBubble();
                    CheckTaskTip();
                    closed = true;
                }
            }
            else if (time > _duration.Value + 0.2f)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // All three handlers are removed regardless of _bubbleType, which covers both
            // registration branches.
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(
                (ushort) EClientEventID.gameviewnextbubble, NextBubble);
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(
                (ushort) EClientEventID.showbubble, ShowImageBubble);
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(
                (ushort) EClientEventID.FinishConversation, FinishConversation);
        }

        private void CheckTaskTip()
        {
            if (null == m_Words)
                return;

            LogicSingleton<ConversationManager>.GetInstance().PopupTaskTip(m_Words.m_TipTasks);
        }

        public override void PreExport()
        {
        }

        public void ShowImageBubble(ClientEvent args)
        {
            var characterId = args.GetParameter<int>(0);
            // This local shadows the field, so image bubbles never become the bubble that is
            // closed when the duration runs out.
            CharacterBase characrer = MonoBehaviourSingleton<CharacterManager>.instance.GetCharacter(characterId);

            if (characrer != null)
            {
                characrer.ShowBubble(1, string.Empty, string.Empty, !forbidTalkingAnim.Value);
            }
        }

        /// <summary>
        /// Any FinishConversation event ends this task, whatever dialog id it carries.
        /// </summary>
        public void FinishConversation(ClientEvent args)
        {
            var talkId = args.GetParameter<int>(0);

            end = true;
        }

        public void NextBubble(ClientEvent args)
        {
            // Setting time to the duration makes the next update close the bubble at once, with
            // success following 0.2 seconds later.
            time = _duration.Value;
        }
    }
}
