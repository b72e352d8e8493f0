/*
 * Interface with one method, OnSerialize, which takes no arguments and returns nothing.
 */
using UnityEngine;
public interface ISerializeCallback
{
    void OnSerialize();
}
