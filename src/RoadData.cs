/*
 * Serializable road lists split into district roads and map roads, where each road is an id with a
 * list of grid indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoadManifest
{
    public List<MapRoad> districtRoads;
    public List<MapRoad> mapRoads;

    public RoadManifest()
    {
        districtRoads = new List<MapRoad>();
        mapRoads = new List<MapRoad>();
    }
}
 
[Serializable]
public class MapRoad
{
    public int roadId;
    public List<int> gridIndex;

    public MapRoad(int id)
    {
        roadId = id;
        gridIndex = new List<int>();
    }
}
