/*
 * Interface with one method, OnDeserialize, which takes no arguments and returns nothing.
 */
using UnityEngine;
public interface IDeserializeCallback
{
    void OnDeserialize();
}
