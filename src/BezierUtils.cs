/*
 * Samples points along a three-point (quadratic) Bezier curve for path building, logging each
 * point it produces.
 */
using UnityEngine;

public class BezierUtils
{
    /// <summary>
    /// Computes (1-t)²·p0 + 2t(1-t)·p1 + t²·p2. For t = 0.5 this is 0.25·p0 + 0.5·p1 + 0.25·p2.
    /// </summary>
    private static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        //    CalculateCubicBezierPoint(t,P0,P1,P2) = (1-t)(1-t) * P0 + 2t(1-t)*P1 + t*t*P2
        float U = 1 - t;

        float UU = t * t;

        float UUU = U * U;
        Vector3 p = UUU * p0;
        p += 2 * U * t * p1;
        p += UU * p2;

        return p;

    }

    public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum)
    {
        Vector3[] path = new Vector3[segmentNum];

        // t runs from 1/segmentNum up to exactly 1, so the start point is left out and the end
        // point is the last entry. With segmentNum 4 the t values are 0.25, 0.5, 0.75 and 1, and
        // with 0 the array is empty.
        for (int i = 1; i <= segmentNum; i++)
        {
            float t = (float)i / (float)segmentNum;
            Vector3 pixel = CalculateCubicBezierPoint(t, startPoint, controlPoint, endPoint);
            path[i - 1] = pixel;
            DebugWrapper.GetInstance().Log(path[i - 1]);
        }
        return path;
    }
}
