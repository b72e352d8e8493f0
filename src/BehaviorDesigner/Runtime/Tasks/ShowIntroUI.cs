/*
 * Persistent action that opens the loading intro UI and keeps running until other code calls the
 * static StopAction.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class ShowIntroUI : PersistentAction
    {
        /// <summary>
        /// Static, so this one flag is shared by every instance; StopAction cannot single out a
        /// particular task.
        /// </summary>
        private static bool _isFinish = false;

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnAwake()
        {

        }

        public override void OnStartAction()
        {
            // Reset on start, so a StopAction call made before this point is discarded.
            _isFinish = false;
            MonoBehaviourSingleton<UIManager>.instance.OpenUI("UILoadingIntro");
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_isFinish)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            
        }

        public override void PreImport()
        {
           
        }

        public override void PreExport()
        {
            
        }

        /// <summary>
        /// Raises the shared flag; any running instance sees it on its next update and succeeds.
        /// </summary>
        public static void StopAction()
        {
            if (!_isFinish)
            {
                _isFinish = true;
            }
        }
    }
}
