/*
 * Two GameObject helpers: fetch a component or add it when absent, and set a layer on an object
 * and its whole hierarchy.
 */
using UnityEngine;

public static class ObjectCommon
{
    public static T GetComponentAddIfNotExist<T>(GameObject go) where T : Component
    {
        // Unity's overloaded == also treats a destroyed component as missing.
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static void SetObjectAndChildrenLayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform transform = go.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Recursion reaches every descendant depth-first.
            SetObjectAndChildrenLayer(transform.GetChild(i).gameObject, layer);
        }
    }
}
