/*
 * A tile that does nothing visible when changed. On revert it spawns _spineObj under itself, hides
 * the tile's own sprite and plays the skeleton's first animation once without looping.
 */
using UnityEngine;
using System;
using Telvovio.Collections.Constraint;
public class SpineElement : SpecialElement {

    public GameObject _spineObj;

	public override void ChangeTile(Action callback = null)
	{
        if (callback != null) callback();
    }

    public override void RevertTile(Action callback = null)
    {
        if (element == null)
        {
            element = this.GetComponent<MapElement>();
        }
        if (element != null)
        {
            GameObject obj = GameObject.Instantiate(_spineObj, transform);
            if (obj != null)
            {
                element.renderer.enabled = false;
                // The first animation of the skeleton is played.
                Spine.Unity.SkeletonAnimation skeletonAnimation = obj.GetComponent<Spine.Unity.SkeletonAnimation>();
                // A skeleton with no animations is spawned but not animated. In both cases the
                // callback runs at once, not when the animation ends.
                if (skeletonAnimation.Skeleton.Data.Animations.Count > 0)
                    skeletonAnimation.AnimationState.SetAnimation(0, skeletonAnimation.Skeleton.Data.Animations.Items[0], false);
            }
        }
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
}
