/*
 * Lists the files in the archives' replays folder on the replay panel, one per button, in
 * descending name order, and starts a replay coroutine when a button is clicked.
 */
using ProtoBuf;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common;
using SelbeRix.Config;
namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Replay list panel: the newest replay files, one per button; a button plays its file back.
    /// </summary>
    public class EditorReplayPanel : UIBase
    {
        public GameObject[] RecordBtns;
        public Text[] RecordNames;

        private void OnEnable()
        {
            string folder = AssetPathDefine.ArchivesPath + "/replays";
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            // Sort then Reverse gives descending name order. Files beyond the number of buttons
            // are not shown, and their buttons are hidden.
            System.Array.Sort(files);
            System.Array.Reverse(files);
            for (int i = 0; i < RecordBtns.Length; i++)
            {
                RecordBtns[i].SetActive(i < files.Length);
                if (i >= files.Length) continue;
                string file = files[i];
                RecordNames[i].text = Path.GetFileName(file);
                Button btn = RecordBtns[i].GetComponent<Button>();
                // OnEnable runs every time the panel is shown, so old listeners are cleared first;
                // without this one click would start several replays. file is a per-iteration
                // local, so each lambda keeps its own path.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => StartCoroutine(EditorReplayMonitor.GetInstance().BeginReplay(file)));
            }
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
