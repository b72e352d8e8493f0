/*
 * Callback that receives a key and an AudioClip and returns a bool.
 */
using UnityEngine;

namespace SelbeRix.Common.Resource
{
    public delegate bool AudioComplete(string key, AudioClip clip);
}
