/*
 * Abstract base for UI panels. It holds layer and canvas settings and a lifecycle state, and it
 * turns open and close animations into yield instructions that a caller can wait on inside a
 * coroutine. Init must run first: it deactivates the object, caches the RectTransform and creates
 * the two reusable yield objects that OpenAnim and CloseAnim hand out. Those methods start a
 * coroutine on the UIManager singleton, which runs the overridable PlayOpenAnim or PlayCloseAnim
 * and then clears the yield's flag. OnUpdate runs each frame only while State is Opened. Helpers
 * wrap DOTween tweens and Animation clips as waitable objects and add press and release scale
 * effects to buttons.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


namespace SelbeRix
{
    public abstract class UIBase : MonoBehaviour
    {
        public int Canvas = 2; //定义UI是在哪个Canvas下的
        // Panel events; UnityEngine.EventType would otherwise take the name.
        public enum EventType { EndPutElement = 5101, CancelPutElement, FinishOpening, FinishConversation = (int)NetManagertoLua.GameEventID.E_Task_FinishConversation }
        /// <summary>
        /// 打开关闭动画完成
        /// </summary>
        public class PlayAnimYield : CustomYieldInstruction
        {
            /// <summary>
            /// This field is public so the owning coroutine or a tween callback can set it to
            /// false, which ends the wait for any coroutine yielding on this instance.
            /// </summary>
            public bool _keepWating = true;
            public override bool keepWaiting
            {
                get
                {
                    return _keepWating;
                }
            }
        }
        /// <summary>
        /// 播动画
        /// </summary>
        public class PlayAnimClipYield : CustomYieldInstruction
        {
            private Animation _anim;
            private string _animName;
            public PlayAnimClipYield(Animation anim, string animName)
            {
                _anim = anim;
                _animName = animName;
            }
            public override bool keepWaiting
            {
                get
                {
                    // The wait ends as soon as IsPlaying reports false. That includes the very
                    // first check if the clip never started.
                    return _anim.IsPlaying(_animName);
                }
            }
        }
        /// <summary>
        /// SetupLayer uses this value as the sibling index, so panels with a higher Layer draw
        /// above their lower siblings.
        /// </summary>
        public int Layer; //弹出层级

        public string[] PreLoadPanel; //UI中预加载的面板列表

        public bool AutoUnload; //是否自动卸载

        private RectTransform _transform;

        /// <summary>
        /// Init resets this to None. Other code sets it through State, and Update only forwards
        /// frames to OnUpdate while it is Opened.
        /// </summary>
        private eUIState _state;
        public eUIState State
        {
            get { return _state; }
            set { _state = value; }
        }
        /// <summary>
        /// Init creates one instance of each, and they are reused for every open and close. A
        /// caller still holding one sees it start waiting again when the next animation begins.
        /// </summary>
        private PlayAnimYield _openAnimYield;
        private PlayAnimYield _closeAnimYield;

        public string UIName { get; set; }

        public abstract void OnInit();
        public abstract void OnShow(params object[] param);
        public abstract void OnShowAnimFinished();
        public abstract void OnClose();

        /// <summary>
        /// Call this before OpenAnim, CloseAnim or SetupLayer, which rely on the fields set here.
        /// OnInit runs last, after the panel has already been deactivated.
        /// </summary>
        public void Init()
        {
            _state = eUIState.None;
            this.gameObject.SetActive(false);
            _transform = GetComponent<RectTransform>();
            _openAnimYield = new PlayAnimYield();
            _closeAnimYield = new PlayAnimYield();
            OnInit();
        }
        /// <summary>
        /// 设置ui在层级中的位置
        /// </summary>
        public void SetupLayer()
        {
            _transform.SetSiblingIndex(Layer);
        }

        /// <summary>
        /// 清空状态
        /// </summary>
        public void ClearState()
        {
            // This stops only coroutines owned by this component. The open and close coroutines
            // run on UIManager, so they keep going.
            StopAllCoroutines();
        }

        public virtual void GetOpenAnim(Animation anim, string animName)
        {

        }

        /// <summary>
        /// 开始打开动画
        /// </summary>
        public virtual PlayAnimYield OpenAnim()
        {
            // The shared yield must be reset to true here. Otherwise a second open would report
            // itself finished immediately.
            _openAnimYield._keepWating = true;
            // The coroutine is hosted on UIManager because this panel's GameObject may be inactive
            // (Init deactivates it), and an inactive object cannot start coroutines.
            MonoBehaviourSingleton<UIManager>.instance.StartCoroutine(PlayAnim_Open());
            return _openAnimYield;
        }

        /// <summary>
        /// 开始关闭动画
        /// </summary>
        public virtual PlayAnimYield CloseAnim()
        {
            _closeAnimYield._keepWating = true;
            MonoBehaviourSingleton<UIManager>.instance.StartCoroutine(PlayAnim_Close());
            return _closeAnimYield;
        }

        private IEnumerator PlayAnim_Open()
        {
            // The override's enumerator runs as a nested coroutine. The flag clears only after it
            // finishes, including any yield instructions inside it.
            yield return PlayOpenAnim();
            _openAnimYield._keepWating = false;
        }
        private IEnumerator PlayAnim_Close()
        {
            yield return PlayCloseAnim();
            _closeAnimYield._keepWating = false;
        }

        /// <summary>
        /// By default the animation just waits one frame, so the open yield ends one frame after it
        /// starts. Subclasses override this to play real clips.
        /// </summary>
        public virtual IEnumerator PlayOpenAnim()
        {
            yield return null;
        }

        public virtual IEnumerator PlayCloseAnim()
        {
            yield return null;
        }

        private void Update()
        {
            if (State == eUIState.Opened)
            {
                OnUpdate(Time.deltaTime);
            }
        }

        /// <summary>
        /// 获取UI池子
        /// </summary>
        /// <param name="poolName"></param>
        /// <param name="poolObjectPrefab"></param>
        /// <param name="initCount"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        protected LuaFramework.GameObjectPool GetPool(string poolName, GameObject poolObjectPrefab, int initCount, int maxSize)
        {
            // The pool is created with this panel's transform as its parent, and a new pool is
            // built on every call.
            return new LuaFramework.GameObjectPool(poolName, poolObjectPrefab, initCount, maxSize, transform);
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// 播放补间动画
        /// </summary>
        /// <returns></returns>
        public PlayAnimYield YieldTween(Tween tween)
        {
            // Unlike the shared open and close yields, each call gets its own instance. Assigning
            // onComplete replaces any completion callback the tween already had, and the wait
            // lasts until the tween completes.
            PlayAnimYield yield = new PlayAnimYield();
            tween.onComplete = () =>
            {
                yield._keepWating = false;
            };
            return yield;
        }

        /// <summary>
        /// 播放一般动画
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="animName"></param>
        public void PlayAnimation(Animation anim, string animName)
        {
            anim.Play(animName);
        }

        /// <summary>
        /// 等待动画播放完成
        /// </summary>
        /// <returns></returns>
        public PlayAnimClipYield YieldPlayAnimation(Animation anim, string animName)
        {
            // The yield is only polled later by the coroutine, after Play has started the clip.
            // PlayMode.StopAll halts any other clip on the same Animation.
            PlayAnimClipYield yield = new PlayAnimClipYield(anim, animName);
            anim.Play(animName, PlayMode.StopAll);
            return yield;
        }

        /// <summary>
        /// 为button添加动效
        /// </summary>
        /// <param name="button"></param>
        /// <param name="onclick"></param>
        public void AddAnimationButton(UnityEngine.UI.Button button, UnityEngine.Events.UnityAction onclick)
        {
            // With a null button nothing is registered, and that includes onclick.
            if (button == null)
            {
                return;
            }
            EventTrigger eventTrigger = button.GetComponent<EventTrigger>();
            if (eventTrigger == null) eventTrigger = button.gameObject.AddComponent<EventTrigger>();
            // On press the button shrinks to 0.85 scale over 0.2 seconds.
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((BaseEventData data) =>
            {
                button.transform.DOScale(0.85f, 0.2f);
            });
            // If the trigger already has any PointerDown entry, the new one is skipped. Repeated
            // calls therefore do not stack effects, but an unrelated existing PointerDown entry
            // also blocks this one.
            bool contain = false;
            foreach (var item in eventTrigger.triggers)
            {
                if (item.eventID == entry.eventID)
                {
                    contain = true;
                    break;
                }
            }
            if (!contain)
                eventTrigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerUp;
            entry.callback.AddListener((BaseEventData data) =>
            {
                // On release the button overshoots to 1.2 in 0.1 seconds and then settles to 1 in
                // 0.2 seconds, for 0.3 seconds in total.
                Sequence seq = DOTween.Sequence();
                seq.Append(button.transform.DOScale(1.2f, 0.1f));
                seq.Append(button.transform.DOScale(1, 0.2f));
            });
            contain = false;
            foreach (var item in eventTrigger.triggers)
            {
                if (item.eventID == entry.eventID)
                {
                    contain = true;
                    break;
                }
            }
            if (!contain)
                eventTrigger.triggers.Add(entry);
            // Unlike the trigger entries, onClick has no duplicate check, so calling this twice
            // makes onclick run twice per click.
            if (onclick != null)
                button.onClick.AddListener(onclick);
        }
    }
}
