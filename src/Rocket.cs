/*
 * Each frame, checks every rocket target against an optional stop point. Once a target reaches or
 * passes its point, the target is snapped exactly onto it and exploded. Exploding spawns a
 * short-lived effect, stops the animator playback and hides the target. OnEnable shows every
 * target again so the rockets can be reused.
 */
using UnityEngine;
using System;

public class Rocket : MonoBehaviour {

    [System.Serializable]
    public class Anim {
        public Animator animator;
        public GameObject target;
        public Direction direction;
    }

    public enum Direction {
        Up, Right, Down, Left,
    }

    [SerializeField, Tooltip("The rocket 's animation and gameobject")]
    Anim[] rockets;

	[SerializeField, Tooltip("The rocket explosive effect when the rocket hit something")]
	GameObject explosivePrefab;

	[HideInInspector]
	public Vector3? TargetPointLeftOrTop, TargetPointRightOrBottom;
	
    void OnEnable() {
        foreach (Anim item in rockets) {
            item.target.SetActive(true);
        }
    }
	
	void Update () {
        foreach (Anim item in rockets) {
            switch (item.direction)
            {
                case Direction.Down:
                    // Example: a Down rocket at y = -3.2 with a bottom point at y = -3 passes this
                    // test and is placed exactly at y = -3 before exploding.
                    if (TargetPointRightOrBottom != null && item.target.transform.position.y <= TargetPointRightOrBottom.Value.y) {
                        item.target.transform.position = TargetPointRightOrBottom.Value;
                        Explode(item);
                    }
                    break;
                case Direction.Left:
                    if (TargetPointLeftOrTop != null && item.target.transform.position.x <= TargetPointLeftOrTop.Value.x) {
                        item.target.transform.position = TargetPointLeftOrTop.Value;
                        Explode(item);
                    }
                    break;
                case Direction.Right:
                    if (TargetPointRightOrBottom != null && item.target.transform.position.x >= TargetPointRightOrBottom.Value.x) {
                        item.target.transform.position = TargetPointRightOrBottom.Value;
                        Explode(item);
                    }
                    break;
                case Direction.Up:
                    if (TargetPointLeftOrTop != null && item.target.transform.position.y >= TargetPointLeftOrTop.Value.y) {
                        item.target.transform.position = TargetPointLeftOrTop.Value;
                        Explode(item);
                    }
                    break;
            }
        }	
	}

    void Explode(Anim item) {
        // A hidden target still sits past its point, so Explode is called again every later frame.
        // This check limits the effect to the first call, while the target is still active.
        if (item.target.activeSelf)
        {
            if (explosivePrefab != null) {
                // The effect is placed at the snapped position under the target's parent, so it
                // stays in the same space as the rocket.
                GameObject expObj = GameObject.Instantiate(explosivePrefab, item.target.transform.position, Quaternion.identity, item.target.transform.parent);
                GameObject.Destroy(expObj, 2f);
            }
        }
        item.animator.StopPlayback();
        item.target.SetActive(false);
    }
}
