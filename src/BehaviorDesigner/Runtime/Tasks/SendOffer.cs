/*
 * Persistent action that opens the offer panel for a character node and offer type. It then keeps
 * running until client event 4020 arrives, and succeeds on the next update after that.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class SendOffer : PersistentAction
    {
        /// <summary>
        /// Client event whose arrival marks the offer as sent.
        /// </summary>
        private const int OfferSendEventId = 4020;

        public TaskLogic.CharDataNodeBase _node;
        public SelbeRix.UIOffer.EOfferType _type;

        private bool _end = false;

        public override bool IsSaveOnFinish
        {
            get { return true; }
        }
        
        public override void OnStartAction()
        {
            MonoBehaviourSingleton<UIManager>.instance.OpenUI("p_offerPanel", _node, _type);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(OfferSendEventId, Finish);
        }

        /// <summary>
        /// Ignores the event's contents and only raises the flag that OnUpdateAction polls.
        /// </summary>
        void Finish(ClientEvent evt)
        {
            _end = true;
        }

        public override TaskStatus OnUpdateAction()
        {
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
