// The start: does Unity's part for the headless game (data folders, the startup scene's root objects, the frame
// loop, each loaded scene's root objects), starts the servers' stand-in and stands in for the screen and touch.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public const int FrameLimit = 20000;
        public static string Reached;

        // args: [--offline] [data folder]; the data folder (default <repo>/persistent, or $GAME_DATA) holds the
        // device's persistentDataPath (device/) and the servers' store (server/).
        public static int Main(string[] args)
        {
            var data = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Environment.GetEnvironmentVariable("GAME_DATA");
            var server = Start(data, !args.Contains("--offline"));
            string line;
            bool quit = false;
            while (!quit && !Headless.QuitRequested && (line = Console.ReadLine()) != null) quit = !Command(line.Trim());
            if (!quit) Run(() => Scenes.AtTown() || Scenes.Stuck, FrameLimit);
            Console.WriteLine("host: " + (Scenes.AtTown() ? "reached the town" : "stopped in scene " + (Reached ?? "Startup")));
            Application.Quit();
            // The quit's upload is answered before the servers' stand-in stops: the device keeps the version its reply carries.
            Headless.RunUntil(() => !Headless.Requesting, 300);
            PlayerPrefs.Save();
            server?.Stop();
            return 0;
        }

        /// Sets the folders, starts the servers' stand-in (when online, on app_root's port or the one given) and
        /// builds the startup scene.
        public static Servers.GameServers Start(string data, bool online, int port = 0)
        {
            var repo = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repo, "Assets", "Resources"))) repo = Path.GetDirectoryName(repo.TrimEnd('/', '\\'));
            data = Directory.CreateDirectory(data ?? Path.Combine(repo, "persistent")).FullName;
            var assets = Path.Combine(repo, "Assets");
            var appRoot = File.ReadAllText(Path.Combine(assets, "Resources", "app_root.json"));
            var listed = new Uri(JsonUtility.FromJson<SelbeRix.Config.PBAppRoot>(appRoot).server_list.update_control).Port;
            if (port != 0 && port != listed)
            {
                // The game reads Assets through links, with an app_root naming the port given.
                var over = Path.Combine(data, "Assets");
                Link(assets, over);
                Link(Path.Combine(assets, "Resources"), Path.Combine(over, "Resources"));
                File.WriteAllText(Path.Combine(over, "Resources", "app_root.json"), appRoot.Replace(":" + listed + "/", ":" + port + "/"));
                assets = over;
            }
            Headless.dataPath = assets;
            Headless.persistentDataPath = Path.Combine(data, "device");
            Headless.SceneBuilder = Scenes.Build;
            // The device keeps its id from run to run.
            var id = Path.Combine(data, "device_id");
            if (!File.Exists(id)) File.WriteAllText(id, SystemInfo.deviceUniqueIdentifier);
            SystemInfo.deviceUniqueIdentifier = File.ReadAllText(id);
            Servers.GameServers server = null;
            if (online)
            {
                server = new Servers.GameServers(Path.Combine(data, "server"), port != 0 ? port : listed);
                server.Start();
            }
            Scenes.Startup();
            return server;
        }

        static void Link(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var e in Directory.GetFileSystemEntries(from))
            {
                var link = Path.Combine(to, Path.GetFileName(e));
                if (Path.Exists(link) || e.EndsWith("Resources") || e.EndsWith("app_root.json")) continue;
                if (Directory.Exists(e)) Directory.CreateSymbolicLink(link, e); else File.CreateSymbolicLink(link, e);
            }
        }

        public static bool Run(Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !Headless.QuitRequested && !done(); i++) { Headless.Step(); Thread.Sleep(1); }
            return done();
        }

        static bool Command(string line)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (w.FirstOrDefault())
            {
                case null: return true;
                case "quit": return false;
                case "wait": Run(() => false, w.Length > 1 ? int.Parse(w[1]) : 1); return true;
                case "screen": Screen(); return true;
                case "click":
                case "drag":
                    if (!Target(w.ElementAtOrDefault(1), out var from, out var a)) return true;
                    GameObject to = from;
                    Vector2 b = a;
                    if (w[0] == "click" || Target(w.ElementAtOrDefault(2), out to, out b)) Touch(from, a, to, b);
                    return true;
                case "hold": // a finger kept down on a target for some frames (default 40), then lifted
                    if (Target(w.ElementAtOrDefault(1), out var held, out var at)) Touch(held, at, held, at, w.Length > 2 ? int.Parse(w[2]) : 40);
                    return true;
                case "pinch":
                    if (w.Length == 4 && Target(w[1], out _, out var centre)) Pinch(centre, float.Parse(w[2]), float.Parse(w[3]));
                    return true;
                case "key": // a key pressed and let go, or held down (until its "up"): C held while a cell is clicked, Mouse1 held makes clicks right clicks
                    if (!Enum.TryParse(w.ElementAtOrDefault(1), true, out KeyCode key)) { Console.WriteLine("host: no key " + w.ElementAtOrDefault(1)); return true; }
                    if (w.ElementAtOrDefault(2) != "up") { Input.Press(key); Headless.Step(); }
                    if (w.ElementAtOrDefault(2) != "down") { Input.Release(key); Headless.Step(); }
                    return true;
                case "find": Where(line.Substring(4).Trim()); return true;
                case "type":
                    // Text typed into an input field: focus, the text, focus left (its end-edit handlers run).
                    var field = Target(w.ElementAtOrDefault(1), out var box, out _) ? box.GetComponent<InputField>() : null;
                    if (field != null) { field.ActivateInputField(); field.text = string.Join(" ", w.Skip(2)); field.DeactivateInputField(); }
                    return true;
                default: Console.WriteLine("host: commands are click <target>, drag <from> <to> (a target is an object path, path#k as find gives, a screen point x,y, or path@x,y), hold <target> [frames], pinch <target> <from> <to>, key <key> [down|up], type <path> <text>, find <name>, wait <frames>, screen, quit"); return true;
            }
        }

        // A target is an active object's path, or a screen point "x,y" with the object a collider there gives, if any.
        static bool Target(string arg, out GameObject go, out Vector2 at)
        {
            // "path@x,y": that object touched at a screen point, for panels that draw their content (the editor's grid).
            int k = arg?.IndexOf('@') ?? -1;
            if (k > 0 && Target(arg[(k + 1)..], out _, out at)) return Target(arg[..k], out go, out _);
            var xy = arg?.Split(',');
            if (xy?.Length == 2 && float.TryParse(xy[0], out var x) && float.TryParse(xy[1], out var y))
            {
                at = new Vector2(x, y);
                go = Under(at);
                return true;
            }
            // "path#k": the k-th of the active objects on that path (same-named siblings), as find numbers them.
            var on = arg?.Split('#');
            go = on == null ? null : on.Length == 2 && int.TryParse(on[1], out var n) ? OnPath(on[0]).ElementAtOrDefault(n - 1)?.gameObject : GameObject.Find(arg);
            if (go == null) Console.WriteLine("host: no active object " + arg);
            at = go != null ? ScreenPoint(go) : default;
            return go != null;
        }

        // UI under a canvas sits at its screen position; other objects are seen through the main camera.
        static Vector2 ScreenPoint(GameObject go) =>
            go.GetComponentInParent<Canvas>() != null || Camera.main == null ? go.transform.position : Camera.main.WorldToScreenPoint(go.transform.position);

        static GameObject Under(Vector2 at)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            if (Physics.Raycast(cam.ScreenPointToRay(at), out var hit)) return hit.collider.gameObject;
            Vector2 world = cam.ScreenToWorldPoint(at);
            return UnityEngine.Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.OverlapPoint(world))?.gameObject;
        }

        // A finger down on from, moved to to over a few frames, then lifted: pointer events and Input as Unity gives them.
        static void Touch(GameObject from, Vector2 a, GameObject to, Vector2 b, int hold = 0)
        {
            Input.mousePosition = a;
            Input.Press(KeyCode.Mouse0);
            PointerInput.Down(from, a);
            Headless.Step(1 + hold);
            for (int i = 1; a != b && i <= 5; i++)
            {
                var p = Vector2.Lerp(a, b, i / 5f);
                Input.mousePosition = p;
                PointerInput.Enter(to, p);
                PointerInput.Drag(p);
                Headless.Step();
            }
            PointerInput.Up();
            Input.Release(KeyCode.Mouse0);
            Headless.Step();
        }

        // Two fingers about a point, spread from one distance to another (pixels) over ten frames, then lifted.
        static void Pinch(Vector2 at, float from, float to)
        {
            Touch F(int id, float spread, TouchPhase phase) => new Touch { fingerId = id, position = at + new Vector2(id == 0 ? -spread / 2 : spread / 2, 0), phase = phase };
            for (int i = 0; i <= 11; i++)
            {
                var phase = i == 0 ? TouchPhase.Began : i == 11 ? TouchPhase.Ended : TouchPhase.Moved;
                float spread = Mathf.Lerp(from, to, Mathf.Clamp01((i - 1) / 10f));
                Input.touches = new[] { F(0, spread, phase), F(1, spread, phase) };
                Headless.Step();
            }
            Input.touches = null;
            Headless.Step();
        }

        // The active objects whose name holds text, with their paths (a target that picks each: "#k" where a path has several) and screen points.
        static void Where(string text)
        {
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.Contains(text) && t.gameObject.activeInHierarchy))
            {
                var p = ScreenPoint(t.gameObject);
                var path = PathOf(t);
                if (GameObject.Find(path) != t.gameObject) path += "#" + (Array.IndexOf(OnPath(path), t) + 1);
                Console.WriteLine($"{path} @ {p.x:0},{p.y:0}");
            }
        }

        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        static Transform[] OnPath(string path) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => PathOf(t) == path).ToArray();

        // The active objects under the canvases (each canvas no other holds, e.g. the level's HUD Match3Game/GamePanel), with their texts.
        static void Screen()
        {
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.gameObject.activeInHierarchy && c.transform.parent?.GetComponentInParent<Canvas>() == null))
                Print(c.transform, 0);
        }

        static void Print(Transform t, int depth)
        {
            var text = t.GetComponent<Text>();
            Console.WriteLine(new string(' ', depth * 2) + (depth == 0 ? PathOf(t) : t.name) + (text != null && !string.IsNullOrEmpty(text.text) ? ": " + text.text : ""));
            foreach (Transform child in t) if (child.gameObject.activeSelf) Print(child, depth + 1);
        }
    }
}
