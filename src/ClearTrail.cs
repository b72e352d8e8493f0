/*
 * Empties the TrailRenderer each time the object is enabled, so an old trail is not drawn from a
 * former position.
 */
using UnityEngine;

public class ClearTrail : MonoBehaviour
{
    void OnEnable()
    {
        var trail = GetComponent<TrailRenderer>();
        trail.Clear();
    }
}
