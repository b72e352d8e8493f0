/*
 * Spawns Spine SkeletonUtility override bones on demand from a list of template
 * SkeletonUtilityBones and caches one GameObject per template index. Each time the component is
 * enabled, OnEnable destroys the bones spawned before. It then spawns every template from initNum
 * onward at zero scale, hidden until other code scales them.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class BoneOverride : MonoBehaviour
{
	[Tooltip ("The SkeletonUtilityBone instance")]
	public SkeletonUtilityBone[] utilityBones;
	[Tooltip ("The number of the bones to show on init")]
	public int initNum;

	SkeletonAnimation animation;
	SkeletonUtility skeletonUtility;
	/// <summary>
	/// Maps an index in utilityBones to the GameObject spawned for it. It lets SpawnBone return the
	/// existing object instead of spawning twice.
	/// </summary>
	Dictionary<int, GameObject> overrideBones;
	void Awake () {
		overrideBones = new Dictionary<int, GameObject>(utilityBones.Length);
		animation = GetComponent<SkeletonAnimation>();
		skeletonUtility = GetComponent<SkeletonUtility>();
	}
	
	void OnEnable () {
		// DestroyImmediate removes the old bones in the same frame, so the spawns below cannot
		// clash with them.
		foreach (var item in overrideBones) {
			DestroyImmediate(item.Value);
		}

		overrideBones.Clear();

		// Templates below initNum are not spawned here. They appear only when SpawnBone is called
		// for them.
		if (initNum < utilityBones.Length) {
			for (int index = initNum; index < utilityBones.Length; index++)
			{
				var utilBone = utilityBones[index];
				var bone = animation.Skeleton.FindBone(utilBone.boneName);
				var go = SpawnBone(index);
				// Zero scale keeps the spawned override bone in place but makes it invisible.
				go.transform.localScale = Vector3.zero;
			}
		}
	}


	public GameObject SpawnBone(int index)
	{
		// Returns null for an index outside utilityBones.
		if (index < 0 || index >= utilityBones.Length)
		{
			return null;
		}

		GameObject go = null;
		if (overrideBones.TryGetValue(index, out go))
		{
			return go;
		}

		SkeletonUtilityBone utilBone = utilityBones[index];
		// Uses the template's resolved Spine bone when it has one and otherwise looks the bone up
		// by name in the live skeleton.
		var bone = utilBone.bone == null ? animation.Skeleton.FindBone(utilBone.boneName) : utilBone.bone;
		// The new bone goes under the template's parent, in Override mode, with the template's
		// position, rotation and scale flags.
		go = skeletonUtility.SpawnBone(bone, utilBone.transform.parent, SkeletonUtilityBone.Mode.Override,
			utilBone.position, utilBone.rotation, utilBone.scale);
		overrideBones.Add(index, go);
		return go;
	}
}
