/*
 * Holds one rhombus tile: its geometry, sort layers, walkability and seven MapElement layer slots.
 * It also keeps per-layer proxy objects, bind types and loaded flags in arrays shared by all
 * tiles. The constructor only wraps slices of those shared arrays at offset;
 * GridContainer.CreateGrid then fills geometry and layers through SetupData. Each Get/Set pair
 * reads or writes the shared array at Offset + (int)layer, so clearing the arrays in
 * GridElementBuffer resets every tile's bind types, loaded flags and stored proxy objects at once.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;
[Serializable]
public class GridElement
{
    // 菱形的边长：一个格子的宽度
    public float diagonal;
    // 四边形的边长：算大小的时候用的
    public float side;
    // 静态的叠加序号
    public int basicTileLayerID;
    // 静态的叠加序号
    public int basicBuildingLayerID;
    // ID
    public int elementID;
    public bool starBuildingMark;
    // 此格子是否可行走
    public bool available;
    // 菱形的中心
    public Vector3 pivot;

    /// <summary>
    /// Views of 7 entries from offset into arrays shared by every tile. The accessors index Array
    /// directly at Offset + (int)layer, so (int)layer must stay below 7 to remain within this tile.
    /// </summary>
    public ArraySegment<GameObject> _proxy;
    /// <summary>
    /// Cache of MapResBase components keyed by absolute array index (Offset + layer), filled lazily
    /// by GetProxy and overwritten by SetProxy.
    /// </summary>
    public Dictionary<int, MapResBase> m_Proxy;
    public ArraySegment<EMapGridLayerBindType> _bindTypes;
    public ArraySegment<bool> _loadedState;

    /// <summary>
    /// Reached by layer through the indexer below; Clear nulls all seven.
    /// </summary>
    public MapElement firstTile;
    public MapElement secondTile;
    public MapElement thirdTile;
    public MapElement fourthTile;
    public MapElement building;
    public MapElement firstDecorate;
    public MapElement secondDecorate;

    public GridElement(GameObject[] proxyes, EMapGridLayerBindType[] bindTypes, bool[] loadStates, int offset)
    {
        _proxy = new ArraySegment<GameObject>(proxyes, offset, 7);
        m_Proxy = new Dictionary<int, MapResBase>();
        _bindTypes = new ArraySegment<EMapGridLayerBindType>(bindTypes, offset, 7);
        _loadedState = new ArraySegment<bool>(loadStates, offset, 7);
    }
    /// <summary>
    /// Corners of the rhombus: top and bottom lie diagonal/2 above and below pivot, left and right
    /// a full diagonal to each side, so the tile is twice as wide as tall.
    /// </summary>
    public Vector3 bottom
    {
        get { return new Vector3(pivot.x, pivot.y - diagonal / 2, pivot.z); }
    }

    public Vector3 top
    {
        get { return new Vector3(pivot.x, pivot.y + diagonal / 2, pivot.z); }
    }

    public Vector3 left
    {
        get { return new Vector3(pivot.x - diagonal, pivot.y, pivot.z); }
    }

    public Vector3 right
    {
        get { return new Vector3(pivot.x + diagonal, pivot.y, pivot.z); }
    }

    public bool GetLoadedState(EMapGridLayer layer)
    {
        return _loadedState.Array[_loadedState.Offset + (int)layer];
    }

    public void SetLoadedState(EMapGridLayer layer, bool state)
    {
        _loadedState.Array[_loadedState.Offset + (int)layer] = state;
    }

    public MapResBase GetProxy(EMapGridLayer layer)
    {
        // A cached entry wins even when it holds null, as SetProxy(layer, null) leaves it.
        // Otherwise the component is read once from the array's GameObject and cached, and null
        // comes back when neither has anything.
        if (m_Proxy.ContainsKey(_proxy.Offset + (int)layer))
        {
            return m_Proxy[_proxy.Offset + (int)layer];
        }

        if (_proxy.Array[_proxy.Offset + (int)layer] != null)
        {
            m_Proxy.Add(_proxy.Offset + (int)layer, _proxy.Array[_proxy.Offset + (int)layer].GetComponent<MapResBase>());
            return m_Proxy[_proxy.Offset + (int)layer];
        }

        return null;
    }

    /// <summary>
    /// Keeps array and cache in step: the GameObject goes into the shared array, the component into
    /// m_Proxy.
    /// </summary>
    public void SetProxy(EMapGridLayer layer, MapResBase obj)
    {
        _proxy.Array[_proxy.Offset + (int)layer] = obj == null ? null : obj.gameObject;
        m_Proxy[_proxy.Offset + (int)layer] = obj == null ? null : obj;
    }

    public EMapGridLayerBindType GetBindType(EMapGridLayer layer)
    {
        return _bindTypes.Array[_bindTypes.Offset + (int)layer];
    }

    public void SetBindType(EMapGridLayer layer, EMapGridLayerBindType bindType)
    {
        _bindTypes.Array[_bindTypes.Offset + (int)layer] = bindType;
    }

    /// <summary>
    /// Maps a layer to its MapElement field; a layer not listed reads as null, and writes to it are
    /// ignored.
    /// </summary>
    public MapElement this[EMapGridLayer type]
    {
        get
        {
            switch (type)
            {
                case EMapGridLayer.ML_FirstTile:
                    return firstTile;
                case EMapGridLayer.ML_SecondTile:
                    return secondTile;
                case EMapGridLayer.ML_ThirdTile:
                    return thirdTile;
                case EMapGridLayer.ML_FourthTile:
                    return fourthTile;
                case EMapGridLayer.ML_Building:
                    return building;
                case EMapGridLayer.ML_FirstDecorate:
                    return firstDecorate;
                case EMapGridLayer.ML_SecondDecorate:
                    return secondDecorate;
            }

            return null;
        }
        set
        {
            switch (type)
            {
                case EMapGridLayer.ML_FirstTile:
                    firstTile = value;
                    break;
                case EMapGridLayer.ML_SecondTile:
                    secondTile = value;
                    break;
                case EMapGridLayer.ML_ThirdTile:
                    thirdTile = value;
                    break;
                case EMapGridLayer.ML_FourthTile:
                    fourthTile = value;
                    break;
                case EMapGridLayer.ML_Building:
                    building = value;
                    break;
                case EMapGridLayer.ML_FirstDecorate:
                    firstDecorate = value;
                    break;
                case EMapGridLayer.ML_SecondDecorate:
                    secondDecorate = value;
                    break;
            }
        }
    }

    /// <summary>
    /// 设置
    /// </summary>
    public void SetupData(float _diagonal, float _side, Vector3 _pivot, bool _available, int tileLayer, int buildingLayer, int _elementID)
    {
        // Called by GridContainer.CreateGrid for every tile; it leaves the layer fields and shared
        // arrays untouched.
        this.elementID = _elementID;
        this.diagonal = _diagonal;
        this.side = _side;
        this.available = _available;
        this.pivot = _pivot;
        basicTileLayerID = tileLayer;
        basicBuildingLayerID = buildingLayer;
    }

    /// <summary>
    /// Clears only the seven layer fields; proxy, bind-type and loaded-state slots are reset by
    /// GridElementBuffer.PrepareBuffer.
    /// </summary>
    public void Clear()
    {
        firstTile = null;
        secondTile = null;
        thirdTile = null;
        fourthTile = null;
        building = null;
        firstDecorate = null;
        secondDecorate = null;
    }

    public void ChangeAvailable(bool state)
    {
        this.available = state;
    }
}
