/*
 * Clears the required TrailRenderer each time the object is enabled, so a re-enabled object starts
 * with no leftover trail.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailCleaner : MonoBehaviour
{
    private TrailRenderer trailRenderer;

    void OnEnable()
    {
        // The component is looked up once, on the first enable, and reused afterwards.
        if (trailRenderer == null)
        {
            trailRenderer = GetComponent<TrailRenderer>();
        }
        trailRenderer.Clear();
    }
}
