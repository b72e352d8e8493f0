/*
 * A weed tile that shrinks to zero over 1.2 seconds with an InBack ease on both change and revert,
 * then deactivates its GameObject before running the callback. OnLoad restores full scale and
 * opaque white after the base enables the renderer and collider.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Telvovio.Collections.Constraint;

public class Weed : SpecialElement
{
    public Vector3 localPos;

    public override void ChangeTile(Action callback = null)
    {
        transform.DOScale(0f, 1.2f).SetEase(Ease.InBack).OnComplete(() => { OnChanged(); callback?.Invoke(); });
    }

    public override void RevertTile(Action callback = null)
    {
        transform.DOScale(0f, 1.2f).SetEase(Ease.InBack).OnComplete(() => { OnChanged(); callback?.Invoke(); });
    }

    public override void InitTile()
    {
        
    }

    public override void OnChanged()
    {
        gameObject.SetActive(false);
    }

    public override void OnLoad() {
        base.OnLoad();
        transform.localScale = Vector3.one;
        element.renderer.color = Color.white;
    }
}
