// The game scene's root objects (GameViewUtils.GameSceneName): the board camera and Match3Game with its
// serialized fields. Each field of the panels gets a blank child object holding what the field names.
using System;
using SelbeRix.Match3;
using SelbeRix.Match3.UI;
using UnityEngine;

namespace Host
{
    public static class Match3Scene
    {
        public static Match3Game Build()
        {
            // An EventSystem kept from an earlier scene, such as LaunchGame's DontDestroy one, is
            // reused, so the scene never holds two.
            if (UnityEngine.EventSystems.EventSystem.current == null) new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            new GameObject("GeneralInput").AddComponent<SelbeRix.Match3.Display.GeneralInput>();
            new GameObject("Match3TutorialManager").AddComponent<SelbeRix.Match3.Tutorial.Match3TutorialManager>();
            var root = new GameObject("Match3Game");
            root.SetActive(false);
            var cam = new GameObject("Camera").AddComponent<Camera>();
            cam.orthographic = true;
            cam.tag = "MainCamera";
            // At z -10, the orthographic camera sees objects placed at z 0 in front of it.
            cam.transform.position = new Vector3(0, 0, -10);
            cam.transform.SetParent(root.transform, false);
            var game = root.AddComponent<Match3Game>();
            game.camera = cam;
            game.Root = Child("Root", root.transform).transform;
            game.HeroPowerRoot = Child("HeroPowerRoot", root.transform).transform;
            game.chessboardMask = Child("Mask", root.transform).AddComponent<SpriteMask>();
            // Fill returns the component as a plain Component, so the cast gets the GamePanel
            // back.
            var panel = (GamePanel)Fill(Child("GamePanel", root.transform).AddComponent<GamePanel>());
            panel.imageBoostersMask.enabled = false; // shown only while a booster is picked
            // The HUD is a canvas over the board: a touch on its buttons doesn't reach the board (GeneralInput).
            panel.gameObject.AddComponent<Canvas>().sortingLayerName = "CameraCanvas";
            // These fields are non-public, so they are set through reflection by name; a name with
            // no matching field makes GetField return null and SetValue throw.
            Set(game, "GamePanel", panel);
            Set(game, "LoadingObj", Child("Loading", root.transform));
            Set(game, "BackgroundPanel", Fill(Child("BackgroundPanel", root.transform).AddComponent<BackgroundPanel>()));
            root.SetActive(true);
            return game;
        }

        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            ((RectTransform)go.transform).sizeDelta = Vector2.zero; // blank: covers no part of the board
            return go;
        }

        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);

        /// <summary>
        /// Fills each public field whose type (or array element type) is a UnityEngine.Object other
        /// than Sprite with new children of the panel. A GameObject field gets the child itself and
        /// a Transform field gets the child's transform. A Panel type gets that component, filled
        /// the same way in turn, and any other type gets a plain added component. For example, a
        /// Text[] labels field gets children labels0, labels1 and labels2, each holding a Text.
        /// </summary>
        static Component Fill(Component panel)
        {
            foreach (var f in panel.GetType().GetFields())
            {
                var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(Sprite).IsAssignableFrom(t)) continue;
                // A typed array of the element type, three slots for an array field and one
                // otherwise, so it can be assigned to the field as it is.
                var items = Array.CreateInstance(t, f.FieldType.IsArray ? 3 : 1);
                for (int i = 0; i < items.Length; i++)
                {
                    var go = Child(f.Name + i, panel.transform);
                    items.SetValue(t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform
                        : typeof(Panel).IsAssignableFrom(t) ? Fill(go.AddComponent(t)) : go.AddComponent(t), i);
                }
                // An array field takes the whole array, and a single field takes its only item.
                f.SetValue(panel, f.FieldType.IsArray ? items : items.GetValue(0));
            }
            return panel;
        }
    }
}
