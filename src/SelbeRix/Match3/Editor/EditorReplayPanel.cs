using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common;
using SelbeRix.Config;
namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Replay list panel. Its only behaviour here is closing itself.
    /// </summary>
    public class EditorReplayPanel : UIBase
    {
        public GameObject[] RecordBtns;
        public Text[] RecordNames;

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void OnClickClose()
        {
            EditorUIMgr.GetInstance().HideUI("UIReplayPanel", false, false);
        }
    }


}
