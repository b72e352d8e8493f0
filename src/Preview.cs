/*
 * A preview tile that starts fully transparent and fades in to white over half a second when
 * changed. RevertTile fades out over one second and reports at once. OnRevert fades over half a
 * second and ends after waiting that long.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class Preview : SpecialElement
{
    public override void ChangeTile(Action callback = null)
    {
        GetComponent<SpriteRenderer>().DOColor(Color.white, 0.5f);
        if (callback != null) callback();
    }

    public override void InitTile()
    {
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    public override void RevertTile(Action callback = null)
    {
        GetComponent<SpriteRenderer>().DOFade(0f, 1f);
        if (callback != null) callback();
    }

    protected override IEnumerator OnRevert()
    {
        GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
        yield return new WaitForSeconds(0.5f);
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
}
