/*
 * A*-style grid search between the cells containing two positions, returning the route as a linked
 * list of grid cells. Each grid cell gets a lazily created PathPoint that holds its open/closed
 * flags, cost and parent, and the search scans the open list for the lowest F. If the goal cell is
 * occupied, the search stops next to it instead. The result is rebuilt by following parent links
 * back from the goal.
 */
using System.Collections.Generic;
using UnityEngine;


public class PathFindingTool
{
    private List<GridElement> Open;
    private List<GridElement> Close;
    private List<GridElement> gridList = new List<GridElement>();
    private Dictionary<GridElement, PathPoint> pointDic;

    GridElement start;
    GridElement end;
    GridContainer gridLayer;

    public PathFindingTool(Vector2 startPos, Vector2 endPos, GridContainer layer)
    {
        Open = new List<GridElement>();
        Close = new List<GridElement>();
        pointDic = new Dictionary<GridElement, PathPoint>();

        // Positions are mapped to the grid cells that contain them.
        start = layer.GetGridDataByPos(startPos);
        end = layer.GetGridDataByPos(endPos);

        // Only logs here. The fallback to a nearby cell happens inside GetPath.
        if( !end.available ) {
            LuaFramework.Util.LogError("终点不可用, 将选取距离终点最近的点作为终点");
        }

        gridLayer = layer;
    }

    /// <summary>
    /// Creates and caches one PathPoint per cell on first access, so flags, g and Parent persist
    /// across lookups during the search.
    /// </summary>
    private PathPoint this[GridElement element]
    {
        get {
            if (pointDic.ContainsKey (element))
            {
                return pointDic[element];
            }
            PathPoint point = new PathPoint(element, gridLayer);
            pointDic.Add(element, point);
            return pointDic[element];
        }
    }

    public LinkedList<GridElement> GetPath()
    {
        // Returns null when both positions fall in the same cell, so the caller treats it as no
        // path.
        if( start == end )
        {
            return null;
        }

        // Checks only neighbours: a cell counts as reachable if at least one surrounding cell is
        // available.
        if( !JudgeElementAvailable(start) || !JudgeElementAvailable(end) )
        {
            return null;
        }

        Open.Add(start);
        while( Open.Count > 0 )
        {
            PathPoint current = FindMinPathPoint();
            Open.Remove(current.element);
            current.isOpen = false;

            Close.Add(current.element);
            current.isClose = true;
            gridList.Add(current.element);

            List<GridElement> surroundings = gridLayer.GetSurroundingDatas(current.element);

            foreach( var item in surroundings )
            {
                // An occupied goal is never entered. The current cell becomes the goal instead, so
                // the route ends next to it.
                if( item == end && !item.available )
                {
                    end = current.element;
                    return GetResult();
                }
                if( this[item].isClose || !item.available )
                {
                    continue;
                }
                if( this[item].isOpen )
                {
                    float g = CalculateG(this[item], current);
                    if( g < this[item].g )
                    {
                        this[item].SetParent(current);
                        this[item].g = g;
                    }
                }
                else
                {
                    Open.Add(item);
                    this[item].isOpen = true;
                    this[item].SetParent(current);
                    CalculateValue(this[item]);
                }
            }
            // Returns as soon as the goal enters the open list, without waiting for it to be
            // closed.
            if( this[end].isOpen )
            {
                return GetResult();
            }
        }
        return null;
    }

    /// <summary>
    /// Cells in the order they were closed during the last search.
    /// </summary>
    public List<GridElement> GetDetails()
    {
        return gridList;
    }

    public LinkedList<GridElement> GetResult()
    {
        LinkedList<GridElement> list = new LinkedList<GridElement>();
        // Walks parent links from the goal back to the start and prepends each cell, so the list
        // runs from start to goal. Unavailable cells, such as an occupied start, are left out.
        for(PathPoint parent = this[end]; parent !=null; parent = parent.Parent )
        {
            if( parent.element.available )
            {
                list.AddFirst(parent.element);
            }
        }
        return list;
    }

    private void HeapSort(List<GridElement> array)
    {
        BuildHeap(array);
        for (int i = array.Count - 1; i > 0; i--)
        {

            GridElement temp = array[i];
            array[i] = array[0];
            array[0] = temp;

            Heapify(array, 0, i);
        }
    }

    private void Heapify(List<GridElement> array, int i, int length )
    {
        GridElement temp = array[i];
        for (int j = i << 2; j < length; j <<= 2)

        {
            if (j + 1 < length && this [array [j]].F < this [array [j + 1]].F)
            {
                j++;

            }

            if (this [temp].F >= this [array [j]].F)
            {
                break;
            }

            array[i] = array[j];
            i = j;

        }

        array[i] = temp;

    }

    private void BuildHeap(List<GridElement> array)
    {
        for (int i = array.Count >> 0; i >= 0; i--) {
            Heapify (array,i, array.Count);
        }

    }

    /// <summary>
    /// True if any neighbour of the cell is available; the cell's own flag is not checked.
    /// </summary>
    public bool JudgeElementAvailable(GridElement element)
    {
        List<GridElement> list = gridLayer.GetSurroundingDatas(element);
        foreach(var item in list )
        {
            if( item.available )
            {
                return true;
            }
        }
        return false;
    }

    private PathPoint FindMinPathPoint()
    {
        // Linear scan of the open list. Because the comparison is <=, a tie goes to the later
        // entry.
        PathPoint point = this[Open[0]];
        foreach(var item in Open )
        {
            if( this[item].F <= point.F )
            {
                point = this[item];
            }
        }
        return point;
    }
    // parent.g = start到parent的距离
    private float CalculateG(PathPoint current, PathPoint parent)
    {
        // The step cost is the Euclidean distance in grid units, so a straight step adds 1 and a
        // diagonal step adds about 1.414.
        return Vector2.Distance(new Vector2(current.x, current.y), new Vector2(parent.x, parent.y)) + parent.g;
    }

    private void CalculateValue(PathPoint current)
    {
        if (current.Parent == null)
        {
            current.g = 0;
        }
        else {
            current.g = Vector2.Distance(new Vector2 (current.x, current.y), new Vector2(current.Parent.x, current.Parent.y)) + current.Parent.g;
        }
        // h is the Manhattan distance to the goal in grid units. For example, a cell at (2, 3)
        // with the goal at (5, 7) gets h = 3 + 4 = 7.
        current.h = Mathf.Abs(this[end].x - current.x) + Mathf.Abs(this[end].y - current.y);
    }

    private List<PathPoint> GetSurroundings(PathPoint current)
    {
        List<GridElement> list = gridLayer.GetSurroundingDatas(current.element);
        List<PathPoint> result = new List<PathPoint>(list.Count);
        return result;
    }
}
