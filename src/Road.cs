/*
 * A road tile that starts transparent and can spawn oldObj under itself two sorting steps behind
 * the tile. When changed, its sprite fades in to white over 1.2 seconds.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Spine.Unity;

public class Road : SpecialElement
{
    public SkeletonAnimation animation;
    public GameObject oldObj;

    public override void InitTile()
    {
        if (element == null)
        {
            element = this.GetComponent<MapElement>();
        }
        
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        
        if (oldObj != null)
        {
            GameObject obj = Instantiate(oldObj, transform);
            obj.GetComponent<Renderer>().sortingOrder = element.renderer.sortingOrder - 2;
        }
    }

    public override void RevertTile(Action callback = null)
    {
        if (callback != null) callback();
    }

    public override void OnLoad()
    {

    }

    public override void OnUnLoad()
    {

    }

    public override void ChangeTile(Action callback = null)
    {
        // The callback fires at once, before the 1.2-second fade ends.
        transform.GetComponent<SpriteRenderer>().DOColor(Color.white, 1.2f);
        if (callback != null) callback();
    }

    public override void OnChanged()
    {

    }
}
