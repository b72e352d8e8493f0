// The scenes' root objects with the serialized fields the scenes set; an unknown scene stops the run.
using System;
using System.Linq;
using SelbeRix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public static bool Stuck;

        static GameObject Node(string name, Transform parent, bool active = true, bool rect = true)
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.SetActive(active);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Node(name, parent, active).AddComponent<T>();

        static Button Btn(string name, Transform parent, string text, out Text label)
        {
            var b = Add<Button>(name, parent);
            label = Add<Text>("Text", b.transform);
            label.text = text;
            return b;
        }

        static GameObject Root(string name, Action<GameObject> fill, bool rect = true)
        {
            var go = Node(name, null, false, rect);
            fill(go);
            go.SetActive(true);
            return go;
        }

        static GameObject EventSystem() => Root("EventSystem", go => go.AddComponent<EventSystem>());

        // The startup scene: GameStartup on the canvas, the loading view UIResLoading and the permission tip.
        public static void Startup()
        {
            Stuck = false;
            EventSystem();
            Root("Canvas", go =>
            {
                go.AddComponent<Canvas>();
                go.AddComponent<CanvasScaler>();
                var loading = Add<UIResLoading>("Loading", go.transform, false);
                var l = loading.transform;
                loading.IndicateText = Add<Text>("IndicateText", l);
                loading.ProgressText = Add<Text>("ProgressText", l);
                loading.ProgressSlider = Add<Slider>("ProgressSlider", l);
                loading.MessageBox = Node("MessageBox", l, false);
                var m = loading.MessageBox.transform;
                loading.MessageText = Add<Text>("MessageText", m);
                loading.MessageBtn = Btn("MessageBtn", m, "OK", out loading.SingleOkText);
                loading.MessageOkBtn = Btn("MessageOkBtn", m, "OK", out loading.OkText);
                loading.MessageCancelBtn = Btn("MessageCancelBtn", m, "Cancel", out loading.CancelText);
                var permission = go.AddComponent<AndroidPermissionManager>();
                permission.TipText = Add<Text>("TipText", go.transform, false);
                permission.ContinueBtn = Btn("ContinueBtn", go.transform, "Continue", out _);
                permission.ContinueBtn.gameObject.SetActive(false);
                var install = go.AddComponent<InstallManager>();
                install.CanvasRoot = (RectTransform)go.transform;
                install._loadingScript = loading;
                install.LoadingUI = loading.gameObject;
                // The mode choice, shown over the loading: the game (as the startup goes on to) or the level editor.
                var startup = go.AddComponent<GameStartup>();
                startup.GameModeSelection = Node("GameModeSelection", go.transform).transform;
                Btn("Game", startup.GameModeSelection, "Game", out _).onClick.AddListener(startup.OnClickGameMode);
                Btn("Editor", startup.GameModeSelection, "Match3 Editor", out _).onClick.AddListener(startup.OnClickMatch3EditorMode);
            });
        }

        public static void Build(string scene)
        {
            Console.WriteLine("host: loading scene " + scene);
            Program.Reached = scene;
            switch (scene)
            {
                case "LaunchGame":
                    // The UI lives on across the later scenes (DontDestroy).
                    EventSystem().AddComponent<DontDestroy>();
                    Canvases();
                    Root("LauncherGame", go => go.AddComponent<LauncherGame>());
                    break;
                case "MetaGame":
                    // The town's camera: its controller starts disabled (MetaGameLaunch enables it once the map is in).
                    Root("Main Camera", go =>
                    {
                        go.tag = "MainCamera";
                        var cam = go.AddComponent<Camera>();
                        cam.orthographic = true;
                        cam.orthographicSize = 4;
                        var cc = go.AddComponent<CameraController>();
                        cc.enabled = false;
                        // The map's walkable diamond less 2 grids each side, topped by a 6-unit wide strip 3 units under the top corner.
                        cc.limitRange_BottomLeft = cc.limitRange_BottomRight = cc.limitRange_TopLeft = cc.limitRange_TopRight = 2;
                        cc.limitRect_WidthOffset = 6;
                        cc.limitRect_HeightOffset = -3;
                    }, false);
                    Root("TileContent", _ => { }, false);
                    Root("TempContent", _ => { }, false);
                    Root("MetaGameLaunch", go => go.AddComponent<MetaGameLaunch>(), false);
                    break;
                default:
                    // The game scene, for a level from the town or the editor's test-play.
                    if (scene == DisplayResolution.GameViewUtils.GameSceneName) { Match3Scene.Build(); break; }
                    if (EditorScene.Build(scene)) break;
                    Console.WriteLine("host: no scene " + scene);
                    Stuck = true;
                    break;
            }
        }

        // The UI canvases, kept across scenes: UIManager opens its views under Canvas0..Canvas3 of the root Canvas, seen by GuiCamera.
        // The root is screen-space, sized as Unity sizes it: the screen over the scale, 1 where the screen is the 1080x1920 design;
        // CanvasScale keeps that size for the views placed over the town (tips, bubbles, the ringing phone, the signature).
        public static void Canvases()
        {
            Root("GuiCamera", go => { go.AddComponent<Camera>(); go.AddComponent<DontDestroy>(); });
            Root("Canvas", go =>
            {
                go.AddComponent<DontDestroy>();
                go.AddComponent<Canvas>();
                go.AddComponent<CanvasScaler>();
                ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
                go.AddComponent<CanvasScale>();
                for (int i = 0; i < 4; i++) Add<Canvas>("Canvas" + i, go.transform);
            });
        }

        public static bool AtTown() => UnityEngine.Object.FindObjectsOfType<Canvas>().Any(c => c.gameObject.activeInHierarchy && c.transform.Cast<Transform>().Any(t => t.name.StartsWith("GameView") && t.gameObject.activeInHierarchy));
    }
}
