/*
 * A ruin tile with no visuals of its own: changing or reverting only runs the callback at once,
 * and the load hooks replace the base ones with empty bodies.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Ruin : SpecialElement
{
    public override void ChangeTile(Action callback = null)
    {
        if (callback != null) callback();
    }

    public override void InitTile()
    {
    }

    public override void OnChanged()
    {
    }

    public override void OnLoad()
    {
    }

    public override void OnUnLoad()
    {
    }

    public override void RevertTile(Action callback = null)
    {
        if (callback != null) callback();
    }
}
