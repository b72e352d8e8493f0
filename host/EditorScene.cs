// The level editor's scenes: LaunchEditor (LauncherGame bound for Landscape_Editor) and Landscape_Editor's root
// objects with the serialized fields the scene sets.
using SelbeRix;
using SelbeRix.Match3.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class EditorScene
    {
        static GameObject Node(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static EditorGridRulerPanel Ruler(Transform parent, EditorGridPanel grid, EditorGridRulerPanel.eRulerDirection dir)
        {
            var ruler = Node("EditorGridRulerPanel" + dir, parent).AddComponent<EditorGridRulerPanel>();
            ruler.Direction = dir;
            ruler.Grid = grid;
            ruler.MaskRectTransform = (RectTransform)Node("Mask", ruler.transform).transform;
            ruler.Layout = Node("Ruler", ruler.MaskRectTransform).AddComponent<GridLayoutGroup>();
            ruler.RulerRectTransform = (RectTransform)ruler.Layout.transform;
            return ruler;
        }

        // A button whose click the scene wires to a panel's method.
        static void Button(Transform parent, string name, UnityEngine.Events.UnityAction click) =>
            Node(name, parent).AddComponent<Button>().onClick.AddListener(click);

        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);

        public static bool Build(string scene)
        {
            if (scene == "LaunchEditor")
            {
                // The game's UI canvases, as LaunchGame holds them: test-play opens the level's panels (pause, finish) there.
                Node("EventSystem", null).AddComponent<EventSystem>().gameObject.AddComponent<DontDestroy>();
                Scenes.Canvases();
                var go = Node("LauncherGame", null);
                go.SetActive(false);
                go.AddComponent<LauncherGame>().m_Scene_name = "Landscape_Editor";
                go.SetActive(true);
                return true;
            }
            if (scene != "Landscape_Editor") return false;
            if (EventSystem.current == null) Node("EventSystem", null).AddComponent<EventSystem>();
            // Canvas_Editor: the window (its setups run first), the grid and the chips drawn on it.
            var canvas = Node("Canvas_Editor", null);
            canvas.SetActive(false);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<EditorUIConfig>();
            var window = canvas.AddComponent<EditorMainWindow>();
            window.Tip = (RectTransform)Node("Tip", canvas.transform).transform;
            window.TipText = window.Tip.gameObject.AddComponent<Text>();
            window.Tip.gameObject.SetActive(false);
            var grid = Node("EditorGridPanel", canvas.transform).AddComponent<EditorGridPanel>();
            grid.ContentRTF = (RectTransform)Node("Content", grid.transform).transform;
            var chips = Node("ChessBoard", grid.ContentRTF).AddComponent<EditorGridChipPanel>();
            chips.Grid = grid;
            grid.GridChipPanelRTF = (RectTransform)chips.transform;
            grid.Rulers = new[] { Ruler(canvas.transform, grid, EditorGridRulerPanel.eRulerDirection.Top), Ruler(canvas.transform, grid, EditorGridRulerPanel.eRulerDirection.Left) };
            // The operations panel: New, Open, Save, Run; a save captures the board (the grid hidden) for the thumbnail.
            var op = Node("EditorOpLeftPanel", canvas.transform).AddComponent<EditorOpLeftPanel>();
            Set(op, "m_GridToDisable", grid.gameObject);
            Set(op, "m_HideForCapture", new GameObject[0]);
            Set(op, "m_CaptureSize", new Vector2Int(256, 256));
            Set(op, "m_QRCodeSize", 256);
            Button(op.transform, "New", op.OnCreateNewLevel);
            Button(op.transform, "Open", op.OnOpenLevelFromList);
            Button(op.transform, "Save", op.OnSaveCurrentLevel);
            Button(op.transform, "SaveAs", op.OnSaveCurrentLevelAsNewOne);
            Button(op.transform, "Run", op.OnExitEditor);
            // The level library on the editor server: sign-in, pull, push.
            Button(op.transform, "Login", op.OnLoginGoogle);
            Button(op.transform, "Pull", op.OnPullLevelFiles);
            Button(op.transform, "Push", op.OnPushLevelFile);
            // The settings panel: the brush in hand, the counts, and the buttons that open the setting panels.
            var settings = Node("EditorOperationPanel", canvas.transform).AddComponent<EditorOperationPanel>();
            settings.BrushImage = Node("Brush", settings.transform).AddComponent<Image>();
            Node("ShowCountInfor", settings.transform).AddComponent<Text>();
            Button(settings.transform, "StarScores", settings.OnClickStarScoreSetting);
            Button(settings.transform, "Chances", settings.OnClickChanceSetting);
            Button(settings.transform, "Heroes", settings.OnHeroSetPanelOpen);
            Button(settings.transform, "Backgrounds", settings.OnBackgrounds);
            Button(settings.transform, "Setting", settings.OnClickSetting);
            Button(settings.transform, "Replay", settings.OnClickReplay);
            // The goals: one button per goal (a clone of the add button) with its number.
            var targets = Node("TargetSetPanel", canvas.transform);
            var add = Node("add_btn", Node("root", Node("Viewport", Node("Scroll_View", targets.transform).transform).transform).transform);
            add.AddComponent<Image>();
            add.AddComponent<Button>();
            Node("number", add.transform).AddComponent<Text>();
            targets.AddComponent<TargetSetPanel>();
            // The birth-point and random-chip tools list their groups under Viewport/Content.
            Node("Content", Node("Viewport", Node("EditorBirthPointToolPanel", canvas.transform).transform).transform).transform.parent.parent.gameObject.AddComponent<EditorBirthPointToolPanel>();
            Node("Content", Node("Viewport", Node("EditorRandomChipToolPanel", canvas.transform).transform).transform).transform.parent.parent.gameObject.AddComponent<EditorRandomChipToolPanel>();
            // The level's background picture and its picker from editor_config's backgrounds.
            Node("background", canvas.transform).AddComponent<RawImage>();
            Node("Dropdown", Node("BackGroundSelect", canvas.transform).transform).AddComponent<Dropdown>().transform.parent.gameObject.AddComponent<BackGroundSelect>();
            // The palette: one entry per visible chip of editor_config, named by its tip.
            var palette = Node("EditorChipMenuPanel", canvas.transform).AddComponent<EditorChipMenuPanel>();
            palette.ContentGridLayoutGroup = Node("Content", palette.transform).AddComponent<GridLayoutGroup>();
            canvas.SetActive(true);
            return true;
        }
    }
}
