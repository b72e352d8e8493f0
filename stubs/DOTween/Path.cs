// Stands in for DOTween Pro's path tweens: Path, PathType, PathMode, PathOptions, DOTweenPath and Core.Utils.Angle2D.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        public PathMode mode;
        public bool hasLookAt, isLocal;
        public float lookAhead;
        public Vector3 up;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{

    // The waypoints, with the position the tween starts from put before them; travelled at even speed.
    public class Path
    {
        public PathType type;
        public Vector3[] wps;
        public int subdivisionsXSegment;
        Vector3[] pts;
        float[] ends;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment, Color? gizmoColor = null)
        {
            this.type = type;
            wps = waypoints;
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
        }

        internal void Build(Vector3 origin)
        {
            pts = new Vector3[wps.Length + 1];
            pts[0] = origin;
            wps.CopyTo(pts, 1);
            ends = new float[wps.Length];
            float total = 0;
            for (int i = 0; i < wps.Length; i++)
            {
                Vector3 prev = pts[i];
                for (int k = 1; k <= subdivisionsXSegment; k++)
                {
                    Vector3 p = Segment(i, (float)k / subdivisionsXSegment);
                    total += (p - prev).magnitude;
                    prev = p;
                }
                ends[i] = total;
            }
        }

        Vector3 Segment(int i, float t)
        {
            Vector3 p1 = pts[i], p2 = pts[i + 1];
            if (type == PathType.Linear) return p1 + (p2 - p1) * t;
            Vector3 p0 = pts[Math.Max(i - 1, 0)], p3 = pts[Math.Min(i + 2, pts.Length - 1)];
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
        }

        int SegmentAt(float perc, out float t)
        {
            t = 1;
            if (ends == null || ends.Length == 0) return 0;
            float total = ends[ends.Length - 1], d = perc * total;
            for (int i = 0; i < ends.Length; i++)
            {
                if (d > ends[i] && i < ends.Length - 1) continue;
                float start = i == 0 ? 0 : ends[i - 1];
                t = ends[i] > start ? Math.Clamp((d - start) / (ends[i] - start), 0f, 1f) : 1;
                return i;
            }
            return ends.Length - 1;
        }

        internal Vector3 GetPoint(float perc)
        {
            if (ends == null || ends.Length == 0) return pts != null ? pts[0] : Vector3.zero;
            int i = SegmentAt(perc, out float t);
            return Segment(i, t);
        }

        // Index in wps of the waypoint the tween is heading to at this percentage.
        public int GetWaypointIndexFromPerc(float perc) => SegmentAt(perc, out _);
    }
}

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D }

    /// <summary>
    /// This only holds waypoints. DOTween Pro's DOTweenPath also builds and plays a path tween
    /// along them from its inspector settings.
    /// </summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
    }

    public static partial class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => PathTween(target, () => target.position, v => target.position = v, path, duration, pathType, pathMode, resolution, false);

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => PathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, pathMode, resolution, true);

        static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, bool isLocal)
        {
            var t = new TweenerCore<Vector3, Path, PathOptions> { target = target, getter = getter, setter = setter, duration = duration };
            t.endValue = new Path(pathType, path, resolution);
            t.plugOptions.mode = pathMode;
            t.plugOptions.isLocal = isLocal;
            t.capture = v => null;
            t.onStartup = tw => tw.endValue.Build(tw.getter());
            t.eval = (tw, e) =>
            {
                Vector3 p = tw.endValue.GetPoint(e);
                if (tw.plugOptions.hasLookAt) LookAt(tw, e, p);
                return p;
            };
            return DOTween.Add(t);
        }

        // Turns the target about Z so that its 'up' axis points along the path, a little ahead.
        static void LookAt(TweenerCore<Vector3, Path, PathOptions> tw, float e, Vector3 p)
        {
            float ahead = tw.plugOptions.lookAhead;
            Vector3 dir = e + ahead <= 1 ? tw.endValue.GetPoint(e + ahead) - p : p - tw.endValue.GetPoint(Math.Max(0, e - ahead));
            if (dir.sqrMagnitude < 1e-10f) return;
            Vector3 up = tw.plugOptions.up;
            float angle = MathF.Atan2(dir.y, dir.x) - MathF.Atan2(up.y, up.x);
            var rot = Quaternion.Euler(0, 0, angle * 180 / MathF.PI);
            var tr = (Transform)tw.target;
            if (tw.plugOptions.isLocal) tr.localRotation = rot; else tr.rotation = rot;
        }
    }

    public static partial class TweenSettingsExtensions
    {
        /// <summary>
        /// forwardDirection is ignored, and LookAt turns the target only about Z whatever the path
        /// mode. DOTween, in Full3D mode, turns the target in 3D to face along the path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead,
            Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.hasLookAt = true;
            t.plugOptions.lookAhead = Math.Max(lookAhead, 0.0001f);
            t.plugOptions.up = up ?? Vector3.up;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public static class Utils
    {
        // Angle of the step from 'from' to 'to', turning clockwise from +X, in degrees (0 to -360).
        public static float Angle2D(Vector3 from, Vector3 to)
        {
            double a = Math.Atan2(to.y - from.y, to.x - from.x) * 180 / Math.PI;
            return (float)(a > 0 ? a - 360 : a);
        }
    }
}
