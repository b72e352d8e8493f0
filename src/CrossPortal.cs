/*
 * Watches a downward crossing in two stages. When the object's y drops below InPosition.y, OnEnter
 * fires. When it then drops below OutPosition.y, OnExit fires, and the next Update disables the
 * component. Only a Direction equal to Vector3.down is acted on.
 */
using UnityEngine;

public class CrossPortal : MonoBehaviour {
    public Vector3 Direction;
    public Vector3 InPosition;
    public Vector3 OutPosition;

    public System.Action OnEnter;
    public System.Action OnExit;

    /// <summary>
    /// 0 before entry, 1 after entry, 2 after exit.
    /// </summary>
    private int state = 0;

    public bool IsEntered {
        get { return state >= 1; }
    }

    void Start() {}

    // Update is called once per frame
    void Update() {
        if (state == 2) {
            this.enabled = false;
            return;
        }

        if (Direction == Vector3.down) {
            if (state == 0) {
                if (this.transform.position.y < this.InPosition.y) {
                    state = 1;
                    if (OnEnter != null) OnEnter();
                }
            }
            else {
                if (this.transform.position.y < this.OutPosition.y) {
                    state = 2;
                    if (OnExit != null) OnExit();
                }
            }
        }
    }
}
