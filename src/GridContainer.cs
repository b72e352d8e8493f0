/*
 * Holds a rhombus-tiled map as a flat list of GridElement, laid out row by row from the bottom
 * corner. It converts between world positions, logical grid coordinates and list indices. The
 * constructors copy sizes from a PBMap and derive chunk counts. CreateGrid must run next: it takes
 * datas from the shared GridElementBuffer and gives each tile its pivot and sort layers. Position
 * lookups go from world position through TransCoordinate to a clamped index, and neighbour queries
 * re-derive each tile's index from its pivot the same way, while DeTransCoordinate maps logical
 * coordinates back to world space relative to BottomTile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Config;
using SelbeRix.MetaGame;
using UnityEngine;

[Serializable]
public class GridContainer : IEnumerable
{
    /// <summary>
    /// CreateGrid calls this once per tile, after that tile's SetupData, in list order; map and
    /// content are passed through unchanged from CreateGrid's arguments.
    /// </summary>
    public delegate void CallbackOnCreateGrid(GridElement data, PBMap map = null, Transform content = null);

    public string mapId;
    //横向个数
    public int col;
    //纵向个数
    public int row;

    //四边形的对角线
    public float diagonal;
    //菱形的边长
    public float side;
    //根据地图视野起始点设置，可以小于菱形顶角数
    public int navPointIndex = 0;

    /// <summary>
    /// Chunks across and up, rounded up so a partial chunk still counts; both stay 0 when the
    /// second constructor gets a null map.
    /// </summary>
    public int chunkColCount;
    public int chunkRowCount;

    //格子数据
    public List<GridElement> datas;

    public List<MapElement> navPoints;

    public List<MapElement> publicTriggers;

    public List<MapElement> bluePrints;

    /// <summary>
    /// Takes col, row, side, diagonal and the id counter straight from the map; map must be
    /// non-null and chunk_size non-zero, or the divisions below throw. datas is left null until
    /// CreateGrid.
    /// </summary>
    public GridContainer(PBMap map)
    {
        mapId = map.map_id;
        col = map.col;
        row = map.row;
        side = map.grid_size;
        diagonal = map.diagonal;
        navPointIndex = map.id_counter;
        navPoints = new List<MapElement>();
        publicTriggers = new List<MapElement>();
        bluePrints = new List<MapElement>();

        int chunkSize = map.chunk_size;
        chunkColCount = col / chunkSize;
        chunkRowCount = row / chunkSize;

        // Ceiling division: col 25 with chunk_size 10 gives 25 / 10 = 2 and a remainder of 5, so
        // chunkColCount becomes 3.
        if (col % chunkSize != 0)
        {
            chunkColCount += 1;
        }

        if (row % chunkSize != 0)
        {
            chunkRowCount += 1;
        }
    }

    /// <summary>
    /// Overload with explicit dimensions; map is optional and only supplies mapId and the chunk
    /// counts, so with a null map mapId is null and both chunk counts stay 0.
    /// </summary>
    public GridContainer(PBMap map, int _col, int _row, float _side, float _diagonal, int _idCounter)
    {
        col = _col;
        row = _row;
        side = _side;
        diagonal = _diagonal;
        navPointIndex = _idCounter;
        navPoints = new List<MapElement>();
        publicTriggers = new List<MapElement>();
        bluePrints = new List<MapElement>();

        if (map != null)
        {
            mapId = map.map_id;
            int chunkSize = map.chunk_size;
            chunkColCount = col / chunkSize;
            chunkRowCount = row / chunkSize;

            if (col % chunkSize != 0)
            {
                chunkColCount += 1;
            }

            if (row % chunkSize != 0)
            {
                chunkRowCount += 1;
            }
        }

    }

    /// <summary>
    /// 获取数据个数
    /// </summary>
    public int Count => datas.Count;

    /// <summary>
    /// Corner tiles by list position: index 0 is the bottom corner (column 0, row 0), Count-1 the
    /// top, Count-col the first tile of the last row and col-1 the last tile of the first row. All
    /// need datas filled by CreateGrid.
    /// </summary>
    public GridElement TopTile => datas[Count - 1];
    public GridElement BottomTile => datas[0];
    public GridElement LeftTile => datas[Count - col];
    public GridElement RightTile => datas[col - 1];
    /// <summary>
    /// Extents of the logical space from TransCoordinate, since GetGridIndexByPos divides its x and
    /// y by side.
    /// </summary>
    public float Max_Y => side * row;
    public float Max_X => side * col;

    /// <summary>
    /// 通过列表中索引 获取对应的数据
    /// <remarks>序列从下往上 具体和MapContainter设置的ChunkCol_Row相关  </remarks> 
    /// </summary>
    public GridIndex GetGridIndexByIndex(int index)
    {
        // Inverse of GetIndexByGridIndex: with col 4, index 9 gives X = 9 % 4 = 1 and Y = 9 / 4 =
        // 2, and 2*4+1 is 9 again. index is not range-checked.
        int col_index = index % col;
        int row_index = index / col;
        GridIndex idx = new GridIndex(col_index, row_index);
        return idx;
    }

    /// <summary>
    /// 获取对应数据在序列中的索引
    /// </summary>
    public int GetIndexByGridIndex(GridIndex index)
    {
        return index.Y * col + index.X;
    }

    #region 方法 Function

    /// <summary>
    /// 索引器
    /// </summary>
    public GridElement this[int index] => datas[index];

    /// <summary>
    /// X must be below col; a larger X lands on a tile of a later row instead of failing.
    /// </summary>
    public GridElement this[GridIndex index] => datas[GetIndexByGridIndex(index)];

    /// <summary>
    /// datas must already be assigned by CreateGrid; the element is appended to the buffer's list
    /// itself.
    /// </summary>
    public void AddGridElement(GridElement element)
    {
        datas.Add(element);
    }

    /// <summary>
    /// 根据行列创建网格
    /// </summary>
    public void CreateGrid(CallbackOnCreateGrid onCreate = null, PBMap map = null, Transform content = null)
    {
        // PrepareBuffer must come first: it either clears and reuses the buffer's elements when
        // col*row matches or allocates new ones. datas then refers to that list, so another
        // container that ran CreateGrid with the same tile count shares these elements.
        SingletonBase<GridElementBuffer>.GetInstance().PrepareBuffer(col, row);

        datas = SingletonBase<GridElementBuffer>.GetInstance().GridElementsBuffer;

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                // Tile (j, i) sits (j-i)*diagonal across and (j+i)*diagonal/2 up, shifted down by
                // (row-1)*diagonal/2. With diagonal 2 and row 3, tile (0,0) is at (0,-2) and tile
                // (1,0) at (2,-1), so tile (1,0)'s left and bottom corners meet tile (0,0)'s top
                // and right corners.
                Vector3 pos = new Vector3();
                pos.x = j * diagonal - i * diagonal;
                pos.y = j * diagonal / 2 + i * diagonal / 2 - diagonal / 2 * (row - 1);

                // Both layers fall as j+i grows, so tiles further up get lower values.
                int buildingIndex = BuildingLayerCalculation(j, i);

                int tileIndex = TileLayerCalculation(j, i);

                // Same row-major index as GetIndexByGridIndex; it also becomes the tile's
                // elementID.
                int count_index = i * col + j;

                datas[count_index].SetupData(diagonal, side, pos, true, tileIndex, buildingIndex, count_index);

                onCreate?.Invoke(datas[count_index], map, content);
            }
        }
    }

    /// <summary>
    /// 建筑层 兼容旧的计算值
    /// </summary>
    public int BuildingLayerCalculationOld(int colIndex, int rowIndex)
    {
       // Starts from 32767, the largest 16-bit signed value, and takes off col*row plus rowIndex
       // in column 0, colIndex*col+rowIndex when colIndex is at most rowIndex, else
       // rowIndex*col+colIndex.
       return 32767 - col * row - (colIndex == 0 ? rowIndex :
                  colIndex <= rowIndex ? colIndex * col + rowIndex : rowIndex * col + colIndex);
    }

    /// <summary>
    /// 格子层 兼容旧的计算值
    /// </summary>
    public int TileLayerCalculationOld(int colIndex, int rowIndex)
    {
        // 40000x40000，40000个网格，大概要 4000的深度
        // 个格子最多一个建筑，40000最小值是6W（假设动态加载时每个格子的建筑都存在）
        // 达到了避免深度冲突的效果
        return -32768 + (col * row - (rowIndex * col + colIndex)) * 2;
    }

    /// <summary>
    /// 建筑层
    /// </summary>
    public int BuildingLayerCalculation(int colIndex, int rowIndex)
    {
        // Integer division: with col and row 100, col*row/10 is 1000, so tile (3,4) gets
        // 32767-1000-7 = 31760. Only colIndex+rowIndex varies, so every tile on one anti-diagonal
        // shares a layer.
        return 32767 - col * row / 10 -(colIndex + rowIndex);
    }

    /// <summary>
    /// 格子层
    /// </summary>
    public int TileLayerCalculation(int colIndex, int rowIndex)
    {
        // Tile (0,0) gets the highest value, 0; tile (3,4) gets -7.
        return -(colIndex + rowIndex);
    }

    /// <summary>
    /// 根据中心点 获取周围的数据
    /// </summary>
    public GridElement[] GetSurroundingIndexBySize(Vector3 pos, int colt, int rowt)
    {
        // Column-major order: result[i*rowt + j] is the tile i steps Right and j steps Up from the
        // tile under pos. For colt 2 and rowt 3 the order is (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
        GridElement[] result = new GridElement[colt * rowt];

        // pos is clamped to the grid by GetGridIndexByPos, so a point off the map starts from the
        // nearest edge tile.
        GridElement data = GetGridDataByPos(pos);
        if (data == null)
        {
            return null;
        }

        GridElement cursor = data;
        GridElement directionCursor = cursor;
        int resultIndex = 0;
        for (int i = 0; i < colt; ++i)
        {
            for (int j = 0; j < rowt; ++j)
            {
                result[resultIndex++] = directionCursor;
                // No Up step follows a column's last tile, so a block ending on the top row still
                // succeeds; any earlier step off the grid returns null for the whole block.
                if (j != rowt - 1)
                {
                    directionCursor = GetGridDataByDirection(directionCursor, DirectionType.Up);
                    if (directionCursor == null)
                    {
                        return null;
                    }
                }
            }

            if (i != colt - 1)
            {
                cursor = GetGridDataByDirection(cursor, DirectionType.Right);
                if (cursor == null)
                {
                    return null;
                }
            }
            // Each column restarts from its bottom tile.
            directionCursor = cursor;
        }
        return result;
    }

    /// <summary>
    /// 根据位置获取列表索引值
    /// </summary>
    public int GetGridIndexByPos(Vector3 pos)
    {
        // trans.x runs along columns and trans.y along rows in units of side; the int cast
        // truncates toward zero. With side 1 and col 10, trans (3.7, 2.2) gives column 3, row 2
        // and index 23.
        Vector3 trans = TransCoordinate(pos);
        int rowIndex = (int)(trans.y / side);
        int colIndex = (int)(trans.x / side);

        // Clamping sends points beyond the map to the nearest edge row or column.
        if (rowIndex < 0)
        {
            rowIndex = 0;
        }

        if (rowIndex > this.row - 1)
        {
            rowIndex = this.row - 1;
        }

        if (colIndex < 0)
        {
            colIndex = 0;
        }

        if (colIndex > this.col - 1)
        {
            colIndex = this.col - 1;
        }

        // 需要调整为索引
        int result = rowIndex * this.col + colIndex;
        return result;
    }

    /// <summary>
    /// 根据方向获取对应数据
    /// </summary>
    public GridElement GetGridDataByDirection(GridElement data, DirectionType type)
    {
        // The index comes from the tile's pivot sent back through TransCoordinate, not from
        // elementID, so it depends on that round trip landing inside the tile.
        int index = GetGridIndexByPos(data.pivot);
        switch (type)
        {
            // Up and Down move one row (plus or minus col in the list), Left and Right one column
            // (plus or minus 1). Each returns null at the grid edge instead of wrapping: with col
            // 4, index 7 has (7+1) % 4 == 0, so Right gives null.
            case DirectionType.Up:
                {
                    // 已经是最上层的
                    if (index / col == row - 1)
                    {
                        return null;
                    }

                    return datas[index + col];
                }
            case DirectionType.Down:
                {
                    // 已经是最下层的
                    if (index / col == 0)
                    {
                        return null;
                    }

                    return datas[index - col];


                }
            case DirectionType.Left:
                {
                    // 已经是最左边的
                    if (index % col == 0)
                    {
                        return null;
                    }

                    return datas[index - 1];
                }
            case DirectionType.Right:
                {
                    // 已经是最右边的
                    if ((index + 1) % col == 0)
                    {
                        return null;
                    }
                    return datas[index + 1];
                }
        }
        // Reached only for a DirectionType not handled above.
        return null;
    }

    /// <summary>
    /// 获取上下左右的数据
    /// </summary>
    public List<GridElement> GetSurroundingDatas(GridElement data, bool getAll = true)
    {
        // Order is left, right, up, down, then the left tile's up and down, then the right tile's
        // up and down. Diagonals are found only through an existing left or right neighbour, so an
        // interior tile yields 8 entries and tile (0,0) yields 3.
        var result = new List<GridElement>(8);

        GridElement tmp = GetGridDataByDirection(data, DirectionType.Left);
        if (tmp != null)
        {
            result.Add(tmp);
        }

        GridElement tmp2 = GetGridDataByDirection(data, DirectionType.Right);
        if (tmp2 != null)
        {
            result.Add(tmp2);
        }

        GridElement tmp3 = GetGridDataByDirection(data, DirectionType.Up);
        if (tmp3 != null)
        {
            result.Add(tmp3);
        }

        GridElement tmp4 = GetGridDataByDirection(data, DirectionType.Down);
        if (tmp4 != null)
        {
            result.Add(tmp4);
        }


        if (getAll && tmp != null)
        {
            GridElement tmp5 = GetGridDataByDirection(tmp, DirectionType.Up);
            if (tmp5 != null)
            {
                result.Add(tmp5);
            }

            GridElement tmp6 = GetGridDataByDirection(tmp, DirectionType.Down);
            if (tmp6 != null)
            {
                result.Add(tmp6);
            }
        }

        if (getAll && tmp2 != null)
        {
            GridElement tmp5 = GetGridDataByDirection(tmp2, DirectionType.Up);
            if (tmp5 != null)
            {
                result.Add(tmp5);
            }

            GridElement tmp6 = GetGridDataByDirection(tmp2, DirectionType.Down);
            if (tmp6 != null)
            {
                result.Add(tmp6);
            }
        }

        return result;
    }



    public List<GridElement> GetSurroundingDatas(GridElement data, float x, float y)
    {
        var result = new List<GridElement>();

        return result;
    }

    /// <summary>
    /// 根据位置获取对应数据
    /// </summary>
    public GridElement GetGridDataByPos(Vector3 pos)
    {
        // Returns the tile whose logical cell contains pos, or the nearest edge tile.
        int index = GetGridIndexByPos(pos);
        if (index == -1)
        {
            return null;
        }

        return datas[index];
    }

    #endregion

    #region 坐标转换

    /// <summary>
    /// Converts a world position into the grid's slanted logical frame, with its origin at
    /// BottomTile.bottom, z set to 0, x along the column edge and y along the row edge.
    /// </summary>
    public Vector3 TransCoordinate(Vector3 pos)
    {
        // 计算底部定点的逻辑坐标
        Vector3 bas = BottomTile.bottom;
        Vector3 bp = pos - bas;
        float bp_dis = Vector3.Distance(bas, pos);

        // bl runs from the bottom corner of tile 0 to the right corner of tile col-1, the edge
        // along which the column index grows.
        Vector3 bl = RightTile.right - bas;

        // 计算位置与底部点的连线 与 bl 这条边的夹角度数
        var angle = Vector3.Angle(bp, bl);

        // 计算垂线的长度
        float chuixx = bp_dis * Mathf.Sin(angle * Mathf.Deg2Rad);

        // 计算高角度值为 这个那个边的的夹角 也就是高底部的夹角
        float highAngle = MapEditor.tileRad * 2;

        // 通过正弦定理 计算出 y值 
        float q = chuixx / Mathf.Sin(highAngle);
        // Vector3.Angle is unsigned (0 to 180), so the side pos lies on is recovered here. For
        // directions shallower than tileRad a positive bp.x makes q negative; otherwise a negative
        // bp.y does.
        if (Mathf.Abs(bp.y / bp.x) < Mathf.Tan(MapEditor.tileRad))
        {
            if (bp.x > 0)
            {
                q = -q;
            }
        }
        else
        {
            if (bp.y < 0)
            {
                q = -q;
            }
        }

        // Combines the projection of bp onto bl with a q*cos(highAngle) term for the slanted
        // second axis.
        float x = bp_dis * Mathf.Cos(angle * Mathf.Deg2Rad) + q * Mathf.Cos(highAngle);

        var sepcPos = new Vector3(x, q);
        return sepcPos;
    }

    /// <summary>
    /// Inverse of TransCoordinate: turns logical (x, y) into a world position. It picks the angle
    /// band of the rebuilt vector to recover world x and y, then adds BottomTile.bottom.
    /// </summary>
    public Vector3 DeTransCoordinate(Vector3 pos)
    {
        // 1.计算两个直角边的的大小
        var verticalLen = (pos.y * Mathf.Sin(MapEditor.tileRad * 2));
        var horizontalLen = (pos.x - pos.y * Mathf.Cos(MapEditor.tileRad * 2));

        // 2.计算垂直线与y轴的夹角
        var angle = ((Mathf.Atan(verticalLen / horizontalLen))) * Mathf.Rad2Deg;

        // 3.计算点与原点连线的长度
        var len = Mathf.Sqrt(Mathf.Pow(horizontalLen, 2) + Mathf.Pow(verticalLen, 2));

        // 4.根据连线与y轴的夹角来计算
        var tMax = 90 - MapEditor.tileRad * Mathf.Rad2Deg;

        // 将角度标准化
        if (angle < 0)
        {
            // Atan returns -90 to 90 degrees, so negative angles are moved up by 180 and every
            // angle ends in 0 to 180.
            angle = 180 + angle;
        }

        // I
        float tmp;
        // Bands split at tMax, 2*tMax and 2*tMax plus tileRad in degrees. If tileRad were 30°,
        // tMax is 60 and the splits are 60, 120 and 150, so an angle of 130 takes band III with
        // tmp 70.
        if (angle < tMax)
        {
            tmp = tMax - angle;
        }
        // II
        else if (angle < tMax * 2)
        {
            tmp = angle - tMax;
        }
        // III
        else if (angle < tMax * 2 + MapEditor.tileRad * Mathf.Rad2Deg)
        {
            tmp = angle - tMax;
        }
        //IV
        else
        {
            tmp = 180 + tMax - angle;
        }

        var x = len * Mathf.Sin(tmp * Mathf.Deg2Rad);
        var y = len * Mathf.Cos(tmp * Mathf.Deg2Rad);

        // At pos (0,0) both components are 0, so 0/0 makes angle, x and y NaN; they fall back to
        // 0, which yields BottomTile.bottom.
        if (float.IsNaN(x)) { x = 0; }
        if (float.IsNaN(y)) { y = 0; }

        // y's sign follows the quadrant of the raw pos: always negated in III, in II only past the
        // band III limit, in IV only below it. A point on an axis returns None and keeps y.
        switch (this.JudgeQuadrant(pos))
        {
            case RhombusQuadrant.II:
            {
                if (angle > tMax * 2 + MapEditor.tileRad * Mathf.Rad2Deg)
                {
                    y = -y;
                }
            }
                break;
            case RhombusQuadrant.III:
            {
                y = -y;
            }
                break;
            case RhombusQuadrant.IV:
            {
                if (angle < tMax * 2 + MapEditor.tileRad * Mathf.Rad2Deg)
                {
                    y = -y;
                }
            }
                break;
        }

        // 为了修复 l2 ~ l3 边缘 情况向量可能出现向量越界的情况
        Vector3 rightDir = (TransCoordinate(TopTile.top) - TransCoordinate(BottomTile.bottom)).normalized;
        Vector3 posDir = (pos - TransCoordinate(BottomTile.bottom)).normalized;

        // x stays positive when pos, seen from the logical bottom corner, is flatter than the
        // map's bottom-to-top diagonal, and is negated otherwise.
        x = Mathf.Abs(posDir.y / posDir.x) < Mathf.Abs(rightDir.y / rightDir.x) ? x : -x;

        Vector3 result = new Vector3(x, y);
        result += BottomTile.bottom;

        return result;
    }
    /// <summary>
    /// Strict comparisons, so any point with x or y equal to 0 gives None.
    /// </summary>
    private RhombusQuadrant JudgeQuadrant(Vector3 pos)
    {
        if (pos.x > 0 && pos.y > 0)
        {
            return RhombusQuadrant.I;
        }

        if (pos.x < 0 && pos.y > 0)
        {
            return RhombusQuadrant.II;
        }

        if (pos.x < 0 && pos.y < 0)
        {
            return RhombusQuadrant.III;
        }

        if (pos.y < 0 && pos.x > 0)
        {
            return RhombusQuadrant.IV;
        }

        return RhombusQuadrant.None;
    }
    public enum RhombusQuadrant
    {
        None = 0,
        I = 1,
        II = 2,
        III = 3,
        IV = 4
    }
    #endregion

    #region IEnumerator

    /// <summary>
    /// datas must be set by CreateGrid first; enumerating before that throws
    /// NullReferenceException.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        foreach (var item in datas)
        {
            yield return item;
        }
    }

    #endregion
}
