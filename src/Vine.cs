/*
 * Vine holds references to old and new leaf SkeletonAnimations, a flower animation and a fruit
 * Transform, and has no behavior of its own.
 */
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(SkeletonAnimation))]
public class Vine : MonoBehaviour
{
	public SkeletonAnimation[] oldLeaves;
	public SkeletonAnimation[] newLeaves;
	public SkeletonAnimation flowers;
	public Transform fruit;
}
