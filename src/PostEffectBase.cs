/*
 * Shared base for image effects, holding the material their shader pass uses.
 */
using UnityEngine;

public class PostEffectBase : MonoBehaviour
{
    public Material _Material;
}
