/*
 * Registers navigation point Transforms by id and ties each one to the GridElement it stands on,
 * so a point's availability is read live from that tile's available flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationPointManager : SelbeRix.Common.MonoBehaviourSingleton<NavigationPointManager>
{
    Dictionary<int, Transform> _navPoints = new Dictionary<int, Transform>();
    Dictionary<Transform, GridElement> _elementDic = new Dictionary<Transform, GridElement>();

    public void Add(int navId, Transform navPoint, GridElement element)
    {
        // Re-adding an id replaces its Transform, and every Add deactivates the Transform; a
        // Transform added again is re-pointed to the new element.
        if (_navPoints.ContainsKey(navId))
        {
            _navPoints.Remove(navId);
        }

        navPoint.gameObject.SetActive(false);
        _navPoints.Add(navId, navPoint);
        if (_elementDic.ContainsKey(navPoint))
        {
            _elementDic[navPoint] = element;
        }
        else
        {
            _elementDic.Add(navPoint, element);
        }
    }

    public void Remove(int navId)
    {
        if (_navPoints.ContainsKey(navId))
        {
            _navPoints.Remove(navId);
        }
    }

    public bool GetAvailable(int id)
    {
        // Uses the dictionary indexer, so an id never added, or removed, throws
        // KeyNotFoundException; GetNavPoint returns null instead.
        return GetAvailable(_navPoints[id]);
    }

    public bool GetAvailable(Transform navPoint)
    {
        return _elementDic[navPoint].available;
    }

    public Transform GetNavPoint(int navId)
    {
        Transform ret;
        if (_navPoints.TryGetValue(navId, out ret))
        {
            return ret;
        }

        return null;
    }

    public void Clear()
    {
        _navPoints.Clear();
    }
}
