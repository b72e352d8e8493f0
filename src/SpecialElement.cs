/*
 * The base for map tiles whose change and revert are animated by subclasses. Awake caches the
 * sibling MapElement and Collider2D. OnLoad and OnUnLoad switch the element's renderer and the
 * collider together, skipping whichever is missing. Subclasses supply InitTile, ChangeTile,
 * RevertTile and OnChanged, and may replace OnRevert, which by default waits one frame.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class SpecialElement : MonoBehaviour
{
    protected MapElement element;
    protected Collider2D collider;

    public abstract void InitTile();
    public abstract void ChangeTile(Action callback = null);
    public abstract void RevertTile(Action callback = null);
    public abstract void OnChanged();

    protected virtual void Awake()
    {
        element = GetComponent<MapElement>();
        collider = GetComponent<Collider2D>();
    }

    void OnDisable()
    {

    }

    void OnEnable()
    {

    }

    protected virtual IEnumerator OnRevert()
    {
        yield return null;
    }

    public virtual void OnLoad()
    {
        if (element != null)
        {
            element.renderer.enabled = true;
        }
        if (collider!=null)
        {
            collider.enabled = true;
        }
    }

    public virtual void OnUnLoad()
    {
        if (element != null)
        {
            element.renderer.enabled = false;
        }
        if (collider != null)
        {
            collider.enabled = false;
        }
    }
}
