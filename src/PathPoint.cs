/*
 * Search record for one grid cell. It holds the cell's 1-based column and row, its open/closed
 * flags, its cost from the start g, its heuristic h and its parent, and PathFindingTool reads and
 * writes these fields directly.
 */
using UnityEngine;

public class PathPoint
{
    public GridElement element;
    public int x;
    public int y;
    public bool isOpen;
    public bool isClose;

    // 起点到该节点的总数
    public float g;
    public float h;

    /// <summary>
    /// Uses the cell containing pos. The grid index is split into a 1-based column and row.
    /// </summary>
    public PathPoint(Vector3 pos, GridContainer layer, PathPoint parent = null)
    {
        int index = layer.GetGridIndexByPos(pos);
        // For example, index 13 in a 5-column grid gives x = 13 % 5 + 1 = 4 and y = 13 / 5 + 1 =
        // 3.
        x = index % layer.col + 1;
        y = index / layer.col + 1;
        element = layer.GetGridDataByPos(pos);
        Parent = parent;
    }
    public PathPoint(GridElement data, GridContainer layer, PathPoint parent = null)
    {
        int index = layer.GetGridIndexByPos(data.pivot);
        x = index % layer.col + 1;
        y = index / layer.col + 1;
        element = data;
        Parent = parent;
    }
    public PathPoint Parent {
        set;
        get;
    }

    public float F
    {
        get
        {
            // The heuristic is squared, which weights closeness to the goal heavily. For example,
            // g = 2 and h = 3 give F = 11.
            return g + h*h;
        }
    }

    public void SetParent(PathPoint parent)
    {
        this.Parent = parent;
    }
}
