using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// The editor window on Canvas_Editor. It shows the palette's hover tip: the chip's name at its
    /// screen position.
    /// </summary>
    public class EditorMainWindow : MonoBehaviour
    {
        public static EditorMainWindow Inst { get; private set; }

        public RectTransform Tip;
        public Text TipText;
        static bool s_setUp;

        // The editor's setups run before the panels start: the managers once a run, EventCount on each
        // entry (test-play cleared it); then the last level edited is opened again.
        void Awake()
        {
            Inst = this;
            if (!s_setUp)
            {
                s_setUp = true;
                EditorChipResourceMgr.GetInstance().Init();
                EditorLevelDataMgr.GetInstance().Init();
                LevelTargetDataManager.GetInstance().Init();
                EditorBrithPointMgr.GetInstance().Init();
                EditorRandomChipManager.GetInstance().Init();
            }
            EventCount.GetInstance().Init();
        }

        // After the panels' Start, which listen for the level's load, and the chips' prefabs (loaded from bundles in the background).
        IEnumerator Start()
        {
            do yield return null;
            while (EditorChipResourceMgr.GetInstance().chip_data_Editor.Values.Any(l => l.Any(g => !g.IsLoaded && !g.IsLoadError)));
            EditorLevelDataMgr.GetInstance().LoadLastEditorLevel();
        }

        void OnDestroy()
        {
            if (Inst == this)
            {
                Inst = null;
            }
            EventCount.GetInstance().Clear();
        }

        public void ShowTip(string tip, Vector2 screenPosition)
        {
            TipText.text = tip;
            Vector3 world;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)Tip.parent, screenPosition, EditorUIConfig.Inst.Camera, out world))
            {
                Tip.position = world;
            }
            Tip.gameObject.SetActive(true);
        }

        public void HideTip()
        {
            Tip.gameObject.SetActive(false);
        }
    }
}
