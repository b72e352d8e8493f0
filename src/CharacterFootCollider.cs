/*
 * Resets this object's world rotation to identity every frame, so it stays unrotated whatever its
 * parent does.
 */
using UnityEngine;

public class CharacterFootCollider : MonoBehaviour
{
    void Update()
    {
        transform.rotation = Quaternion.identity;
    }
}
