/*
 * A cloud tile that does nothing visible when changed. On revert it shrinks to zero scale with an
 * InBack ease while its renderer fades over one second. RevertTile calls back at once, but the
 * OnRevert coroutine ends only when the scale tween completes. OnLoad restores full scale and
 * opaque white so the cloud shows again.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class Cloud : SpecialElement
{
    public override void ChangeTile(Action callback = null)
    {
        if (callback != null) callback();
    }

    public override void RevertTile(Action callback = null)
    {
        transform.DOScale(0f, 1f).SetEase(Ease.InBack);
        element.renderer.DOFade(0f, 1f);
        if (callback != null) callback();
    }

    protected override IEnumerator OnRevert()
    {
        bool end = false;
        transform.DOScale(0f, 1f).SetEase(Ease.InBack).OnComplete(() =>
        {
            end = true;
        });
        element.renderer.DOFade(0f, 1f);
        while (!end)
        {
            yield return null;
        }
    }

    public override void InitTile()
    {
        
    }

    public override void OnChanged()
    {
        
    }

    public override void OnLoad()
    {
        base.OnLoad();
        transform.localScale = Vector3.one;
        element.renderer.color = Color.white;
    }
}
