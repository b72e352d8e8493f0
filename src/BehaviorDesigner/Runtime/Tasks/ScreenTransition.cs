/*
 * Persistent action that opens the transition panel with a text and a half-alpha option and keeps
 * it up for a set duration. It then closes the panel and succeeds only after the close callback
 * has run.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using System.Collections;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class ScreenTransition : PersistentAction
    {
        public SharedString content;
        public SharedFloat duration;
        public SharedBool halfAlpha;

        bool _calculate = false;
        float _time;
        bool _end;

        public override void OnStartAction()
        {
            _time = 0;
            _end = false;
            StartCoroutine(OpenUI());
        }

        /// <summary>
        /// Timing starts only after the yielded open call returns, so the panel's load time does
        /// not count against the duration.
        /// </summary>
        IEnumerator OpenUI()
        {
            yield return MonoBehaviourSingleton<UIManager>.instance.OpenUI("p_transitionPanel", content.Value, halfAlpha.Value);
            _calculate = true;
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_calculate)
                _time += UnityEngine.Time.deltaTime;

            // Once the counted time passes the duration, counting stops and _time goes back to 0,
            // so the close request is issued only once.
            if (_time > duration.Value)
            {
                _time = 0;
                _calculate = false;
                UIManager.instance.CloseUI("p_transitionPanel", () => { _end = true; });
            }

            // Success waits for CloseUI's callback rather than the close request, so the task
            // keeps running while the panel closes.
            if (_end)
                return TaskStatus.Success;
            else
                return TaskStatus.Running;
        }
        
        public override void PreExport()
        {

        }
    }
}
