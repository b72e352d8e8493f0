/*
 * Shows a celebration panel for an area and keeps the task running until the panel reports that it
 * has closed. If the area id is zero, the task instead succeeds on the first update. OnStartAction
 * opens the panel and subscribes to the close event. OnUpdateAction unsubscribes and succeeds once
 * the flag is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class Celebrate : PersistentAction
    {
        public SharedInt _areaId;
        private bool _end;

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }

        public override void OnStartAction()
        {
            // An area id of 0 ends the task on the first update without waiting for the close
            // event, though the panel is still opened.
            _end = _areaId.Value == 0;
            UIManager.GetInstance().OpenUI("p_celebratePanel", new object[] {_areaId.Value});
            ClientEventManager.GetInstance().RegisterEvent((ushort) EClientEventID.OnClosedCelebrate,
                CloseCelebrate);
        }

        public override TaskStatus OnUpdateAction()
        {
            if (_end)
            {
                // The close handler is removed only on this success path, at the moment the flag
                // is seen.
                ClientEventManager.GetInstance().UnRegisterEvent((ushort) SelbeRix.EClientEventID.OnClosedCelebrate,
                    CloseCelebrate);
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        private void CloseCelebrate(ClientEvent evt)
        {
            _end = true;
        }

        public override void PreExport()
        {
        }
    }
}
