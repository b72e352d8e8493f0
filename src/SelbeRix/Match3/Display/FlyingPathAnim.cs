/*
 * Flies a transform along a curved path. GetVectors builds the way points: it steps pointStep at a
 * time along a heading that starts at initAngle and turns by angleStep each step, until the
 * direction to the end point falls within halfFieldOfView of that heading. It then adds steps of
 * twice pointStep toward the end point, which always stays last. FlyToTarget runs a DOTween
 * CatmullRom path through those points in top-down 2D, can turn the transform to face along it,
 * and moves an optional shadow along with it on every update.
 */
namespace SelbeRix.Match3.Display {

    using UnityEngine;
    using System.Collections.Generic;
    using DG.Tweening;

    public class FlyingPathAnim {

        public struct FlyingPathConfig {
            public Vector3 FromPos;
            public Vector3 TargetPos;
            public float DuringTime;
            public float InitAngle;
            public float OffsetAngle;
            public float FieldOfView;
            public float PathAngleStep;
            public float PathPointStep;
            public int MaxPoint;
        }

        public static Tween FlyToTarget(Transform thisTrans, FlyingPathConfig pathConfig, bool isLookAt = false,
            AnimationCurve speedCurve = null, GameInstance shadowIns = null, System.Action OnUpdate = null, System.Action onComplete = null) {
            if (thisTrans == null)
                return null;
            // Earlier tweens on the transform are killed without completing, so the new flight
            // does not run alongside an old one.
            thisTrans.DOKill(false);
            var wayPoints = GetVectors(pathConfig.FromPos, pathConfig.TargetPos, pathConfig.PathPointStep, pathConfig.PathAngleStep, pathConfig.InitAngle, pathConfig.FieldOfView / 2.0f, pathConfig.MaxPoint).ToArray();
            var path = thisTrans.DOPath(wayPoints, pathConfig.DuringTime, PathType.CatmullRom, PathMode.TopDown2D, 5, Color.white);
            // The transform faces a point 0.01 ahead on the path, and OffsetAngle rotates the
            // vector passed with it about z.
            if (isLookAt) path.SetLookAt(0.01f, Vector3.forward, (Quaternion.Euler(0, 0, -pathConfig.OffsetAngle) * Vector3.right));
            if (speedCurve != null)
                path.SetEase(speedCurve);

            // Works out to (0.5, -0.7, 0), placing the shadow right of and below the flying
            // object.
            Vector3 offset = -new Vector3(-0.5f, 0.7f);
            path.onUpdate = () => {
                if (shadowIns != null) {
                    shadowIns.transform.rotation = thisTrans.rotation;
                    shadowIns.transform.position = thisTrans.position + offset;
                    // Over the last 15% the offset shrinks to zero: the factor is 1 at 85%, 0.5 at
                    // 92.5% and 0 at 100%, so the shadow meets the object on arrival.
                    if (path.ElapsedPercentage(false) >= .85f)
                        shadowIns.transform.position = thisTrans.position + offset * Mathf.Lerp(1, 0, (path.ElapsedPercentage(false) - .85f) / .15f);
                }
                if (OnUpdate != null)
                    OnUpdate();
            };
            if (onComplete != null) {
                path.onComplete = () => {
                    onComplete();
                };
            }
            return path;
        }


        public static List<Vector3> GetVectors(Vector3 from, Vector3 to, float pointStep, float angleStep, float initAngle, float halfFieldOfView = 60f, int maxPoint = 50) {
            // Out-of-range arguments fall back to defaults: a half field of view of 0.1 or less
            // becomes 60, and a maxPoint of 0 or less becomes 50.
            if (halfFieldOfView <= 0.1f) {
                halfFieldOfView = 60f;
            }
            if (maxPoint <= 0) {
                maxPoint = 50;
            }
            List<Vector3> points = new List<Vector3>(maxPoint);
            points.Add(from);
            points.Add(to);
            float stepDis = pointStep;
            // Keeps the view cone wider than one turn step; for example, an angleStep of 70 with a
            // half field of 60 widens the field to 71.
            if (halfFieldOfView < angleStep) {
                halfFieldOfView = Mathf.Abs(angleStep) + 1;
            }
            // Takes at most maxPoint - 2 heading steps. If the end point never comes into view, no
            // approach points are added.
            for (int i = 0; i < maxPoint - 2; i++) {
                float angle = i == 0 ? initAngle : initAngle + i * angleStep;
                Vector3 dir1 = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up;
                Vector3 newPoint = points[i] += dir1 * pointStep;

                Vector3 dir2 = (points[points.Count - 1] - newPoint).normalized;
                float angle2 = Vector3.Angle(dir1, dir2);
                points.Insert(points.Count - 1, newPoint);
                if (angle2 <= halfFieldOfView) {
                    float dis = Vector3.Distance(points[points.Count - 1], newPoint);
                    if (dis > stepDis) {
                        float stepDis2 = stepDis * 2;
                        // Example: a distance of 5 with a pointStep of 1 gives steps of 2 and s =
                        // 2 approach points.
                        int s = Mathf.FloorToInt(dis / stepDis2);
                        for (int j = 0; j < s; j++) {
                            Vector3 newPoint2 = points[i + j + 1] += dir2 * stepDis2;
                            points.Insert(points.Count - 1, newPoint2);
                        }
                    }
                    // The search stops at the first step that has the end point in view.
                    break;
                }
            }
            return points;
        }
    }
}
