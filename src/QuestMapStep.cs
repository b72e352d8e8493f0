/*
 * Stores one quest step: snapshots of grid data, their indices, and a duplicate-free list of grids
 * whose availability changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuestMapStep
{
    public int stepIndex;
    public List<int> gridIndexList;
    public List<GridElementData> gridDataList;
    public List<int> changeAvailableGridIdx;

    public QuestMapStep(int index)
    {
        stepIndex = index;
        gridIndexList = new List<int>();
        gridDataList = new List<GridElementData>();
        changeAvailableGridIdx = new List<int>();
    }

    public void AddGridData(GridElement data)
    {
        gridIndexList.Add(data.elementID);
        // Takes a snapshot of the cell at call time, so later edits to the cell are not reflected
        // in it.
        gridDataList.Add(MapUtility.SerializeMapGrid(data));
    }

    public void AddChangeGridAvailable(int id)
    {
        if (!changeAvailableGridIdx.Contains(id))
        {
            changeAvailableGridIdx.Add(id);
        }
    }

    public void RemoveChangeGridAvailable(int id)
    {
        if (changeAvailableGridIdx.Contains(id))
        {
            changeAvailableGridIdx.Remove(id);
        }
    }
}
