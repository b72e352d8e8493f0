/*
 * A grass tile that, when changed, spawns the spine prefab under itself one sorting step behind
 * the tile and fades the tile's own sprite to transparent over 1.2 seconds. When the fade
 * completes, the spawned object moves up to the tile's sorting order and the callback runs.
 * OnUnLoad kills the fade, restores white and destroys the spawned object.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class Grass : SpecialElement
{
    public GameObject spine;
    GameObject obj;
    Spine.Unity.SkeletonAnimation anim;

    public override void ChangeTile(Action callback = null)
    {
        obj = GameObject.Instantiate(spine, transform);
        obj.GetComponent<SpriteRenderer>().sortingOrder = element.renderer.sortingOrder - 1;
        var colorTweener = GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1.2f);
        colorTweener.OnComplete(() =>
        {
            obj.GetComponent<SpriteRenderer>().sortingOrder = element.renderer.sortingOrder;
            if (callback != null) callback();
        });
    }

    public override void RevertTile(Action callback = null)
    {
        
    }

    protected override IEnumerator OnRevert()
    {
        yield return null;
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
        GetComponent<SpriteRenderer>().DOKill();
        element.renderer.color = Color.white;
        Destroy(obj);
    }
}
