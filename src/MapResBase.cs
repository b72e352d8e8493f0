using UnityEngine;

/// <summary>
/// Proxy of a map resource kept on a grid layer; MapManager calls OnLoad once the layer's
/// element is placed under it and OnUnLoad before the element goes.
/// </summary>
public abstract class MapResBase : MonoBehaviour
{
    public virtual void OnLoad()
    {
    }

    public virtual void OnUnLoad()
    {
    }
}
