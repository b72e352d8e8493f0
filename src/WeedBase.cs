/*
 * An abstract map resource that holds a grid layer and a map element, with a removal duration that
 * defaults to 2, for subclasses that implement PreRemoveElement.
 */
using UnityEngine;
using SelbeRix;

public abstract class WeedBase : MapResBase
{
    public SelbeRix.Config.PBMapGridLayer GridLayer;
    public MapElement element;
    public float removeDuration = 2f;

    public abstract void PreRemoveElement(CallbackOnRemove callback);
}
