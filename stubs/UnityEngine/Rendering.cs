// Stand-in for UnityEngine's camera, canvas and renderer components: headless, they hold their state; Camera does the projection math.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Headless camera, canvas and renderer components that keep their settings. Camera builds view
    /// and projection matrices to convert points between world, viewport and screen space, and
    /// Renderer.SendVisibility tests each renderer against the main camera.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;
        /// <summary>
        /// Defaults to orthographic here, whereas a Camera added in Unity starts in perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public int pixelWidth => (int)(rect.width * (targetTexture ? targetTexture.width : Screen.width));
        public int pixelHeight => (int)(rect.height * (targetTexture ? targetTexture.height : Screen.height));
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        /// <summary>
        /// The setter ignores its value, unlike Unity, where setting aspect overrides the
        /// screen-derived ratio until ResetAspect is called.
        /// </summary>
        public float aspect { get => pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight; set { } }
        public int renderCount { get; private set; }
        /// <summary>
        /// Only counts calls and clears targetTexture to backgroundColor, whereas Unity draws the
        /// scene into the target.
        /// </summary>
        public void Render() { renderCount++; if (targetTexture) targetTexture.pixels.Fill(backgroundColor); }

        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix => orthographic
            ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
            : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var v = worldToCameraMatrix.MultiplyPoint3x4(p);
            var c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1);
            float w = orthographic ? 1 : c.w;
            return new Vector3((c.x / w + 1) / 2, (c.y / w + 1) / 2, -v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float x = p.x * 2 - 1, y = p.y * 2 - 1, z = p.z;
            Vector3 local = orthographic
                ? new Vector3(x * orthographicSize * aspect, y * orthographicSize, z)
                : new Vector3(x * z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * aspect, y * z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2), z);
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth + pixelRect.x, p.y * pixelHeight + pixelRect.y, p.z);
        public Ray ViewportPointToRay(Vector3 p)
        {
            var near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(p.x, p.y, orthographic ? farClipPlane : nearClipPlane + 1));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100;
        public float scaleFactor { get; set; } = 1;
        public float referencePixelsPerUnit { get; set; } = 100;
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p) c = p; } return c; } }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        /// <summary>
        /// Does nothing here, while Unity runs pending canvas layout and graphic updates.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        public bool cull { get; set; }
        public int absoluteDepth => -1;
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
        public void SetAlpha(float a) => color.a = a;
        public float GetAlpha() => color.a;
        public void Clear() { }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;
        public bool isVisible { get; private set; }
        // OnBecameVisible / OnBecameInvisible each frame: seen while enabled, active and inside the main camera's view.
        internal static void SendVisibility()
        {
            var cam = Camera.main;
            foreach (var r in Object.FindObjectsOfType<Renderer>())
            {
                var v = cam ? cam.WorldToViewportPoint(r.bounds.center) : default;
                // Unity sends these messages when any camera sees the renderer's bounds. Here only
                // the bounds center is tested, against the main camera's viewport, with no depth
                // test.
                bool seen = cam && r.enabled && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
                if (seen == r.isVisible) continue;
                r.isVisible = seen;
                foreach (var mb in r.GetComponents<MonoBehaviour>()) Lifecycle.Call(mb, seen ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public Material sharedMaterial { get => mats.FirstOrDefault(); set => mats = new[] { value }; }
        public Material[] sharedMaterials { get => mats.ToArray(); set => mats = value?.ToArray() ?? new Material[0]; }
        public Material material
        {
            get { if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Sprites/Default")) }; else if (!owned) Own(); return mats[0]; }
            set { mats = new[] { value }; owned = true; }
        }
        public Material[] materials { get { if (!owned) Own(); return mats.ToArray(); } set { mats = value?.ToArray() ?? new Material[0]; owned = true; } }
        bool owned;
        void Own() { mats = mats.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); owned = true; }
        /// <summary>
        /// Returns a zero-size box at the transform position, so MeshRenderer and other renderers
        /// without an override report no extent. Unity derives bounds from the drawn geometry.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool receiveShadows { get; set; }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteMaskInteraction maskInteraction { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds; var m = transform.localToWorldMatrix;
                var r = new Bounds(m.MultiplyPoint3x4(b.min), Vector3.zero); r.Encapsulate(m.MultiplyPoint3x4(b.max));
                r.Encapsulate(m.MultiplyPoint3x4(new Vector3(b.min.x, b.max.y))); r.Encapsulate(m.MultiplyPoint3x4(new Vector3(b.max.x, b.min.y)));
                return r;
            }
        }
    }
    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
    }
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }
    public class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }
    public enum LineAlignment { View, TransformZ }
    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public float widthMultiplier { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public void SetPosition(int index, Vector3 p) => points[index] = p;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] ps) { points = ps.ToArray(); }
        public int GetPositions(Vector3[] ps) { Array.Copy(points, ps, Math.Min(ps.Length, points.Length)); return points.Length; }
    }
    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// Points come only from AddPosition, whereas Unity records trail points as the object
        /// moves and drops them after time seconds.
        /// </summary>
        readonly List<Vector3> points = new List<Vector3>();
        public float time { get; set; } = 5;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public bool emitting { get; set; } = true;
        public int positionCount => points.Count;
        public void Clear() => points.Clear();
        public void AddPosition(Vector3 p) => points.Add(p);
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1;
        public float offsetZ { get; set; }
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public FontStyle fontStyle { get; set; }
    }
    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
        public float orthographicSize { get; set; } = 10;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 30;
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100;
        public int ignoreLayers { get; set; }
    }

    public static class Graphics
    {
        // Headless: a blit copies the source's pixels (or clears to black with no source); materials aren't run.
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null);
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            var target = dest ?? RenderTexture.active;
            if (target == null) return;
            var px = source is RenderTexture rt ? rt.pixels : source as Texture2D;
            var outPx = target.pixels;
            for (int y = 0; y < outPx.height; y++)
                for (int x = 0; x < outPx.width; x++)
                    outPx.SetPixel(x, y, px == null ? Color.black : px.GetPixelBilinear((x + 0.5f) / outPx.width, (y + 0.5f) / outPx.height));
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Returns a screen-sized image filled with the main camera's background color, or opaque
        /// black when there is no main camera, whereas Unity captures the rendered frame.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            var cam = Camera.main;
            return new Texture2D(Screen.width * Math.Max(superSize, 1), Screen.height * Math.Max(superSize, 1)).Fill(cam ? (Color32)cam.backgroundColor : new Color32(0, 0, 0, 255));
        }
        public static void CaptureScreenshot(string filename, int superSize = 1) => System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, filename), CaptureScreenshotAsTexture(superSize).EncodeToPNG());
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            var ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100000), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter) && !plane.Raycast(new Ray(ray.origin, -ray.direction), out enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var wp)) return false;
            localPoint = rect.InverseTransformPoint(wp);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var lp) && rect.rect.Contains(lp);
    }
}
