/*
 * Opens the naming panel with the chosen name type and stays Running until a name-complete client
 * event arrives. CompleteName, registered in OnStartAction, sets _end on any event of that ID
 * without checking its parameters, and OnUpdateAction then returns Success.
 */
using SelbeRix;
using SelbeRix.Common.ClientEvents;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class Name : PersistentAction
    {
        public UIName.ENameType _type;
        private bool _end = false;

        public override void OnStartAction()
        {
            ClientEventManager.GetInstance().RegisterEvent(NetManagertoLua.GameEventID.E_Name_Complete, CompleteName);
            UIManager.GetInstance().OpenUI("p_namePanel", _type);
        }

        public void CompleteName(ClientEvent evt) {
            _end = true;
        }

        public override TaskStatus OnUpdateAction()
        {
            return _end ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void PreExport()
        {

        }
    }
}
