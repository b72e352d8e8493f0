using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
#if UNITY_EDITOR
using System.Xml.Serialization;
#endif
using UnityEngine;
using UnityEngine.Networking;
using ProtoBuf;
using SelbeRix;
using SelbeRix.Config;
using SelbeRix.Common.ClientEvents;

//地图加载管理器
public partial class MapManager : SelbeRix.Common.MonoBehaviourSingleton<MapManager>
{
    //缓存读取到临时地图数据
    PBMap _tmpCachedMapData;
    private Transform _content;
    private Transform content
    {
        get
        {
            if (_content == null)
            {
                _content = GameObject.Find("TileContent").transform;
            }
            return _content;
        }
    }
    private Transform _tempContent;
    private Transform tempContent
    {
        get
        {
            if (_tempContent == null)
            {
                _tempContent = GameObject.Find("TempContent").transform;
                if (_tempContent != null)
                {
                    _tempContent.gameObject.SetActive(false);
                }
            }
            return _tempContent;
        }
    }

    public static GridContainer gridContainer;  //网格
    public static List<GameObject> publicTriggers;   //事件点
    public static List<GameObject> bluePrints;   //建筑放置的区域

    [NonSerialized]
    public int _centerIdx;  //中心位置
    [NonSerialized]
    public int _nextCenterIdx;  //下一个中心位置

    public eInitState State
    {
        get { return _state; }
    }

    //是否虚拟编辑
    public bool isVirtual { get; set; }
    private VirtualChange VirtualChangeFlag { get; set; }

    //是否在公共地图编辑状态中
    public static bool InPublicEdit { get; set; }

    //地图编辑时，是否取消与地图的交互
    public static bool IgnoreOperation { get; set; }

    /// <summary>
    /// 改变地图元素状态的回调
    /// </summary>
    /// <param name="se"></param>
    public delegate void OnChangeMapStatus(MapElement se);
    public static OnChangeMapStatus ChangeStatusCallBack;

    public enum eInitState
    {
        Empty = 0,
        Unloading = 1,
        Loading = 2,
        LoadBreaked = 3,
        LoadFinished = 4,
    }

    protected override void OnSingletonCreate()
    {
        publicTriggers = new List<GameObject>();
        bluePrints = new List<GameObject>();

        _lastMidLoadChunkIdx = -1;
        _centerIdx = -1;
        _nextCenterIdx = -1;
        _maxLoadedGridIdxRow = 0;
        _maxLoadedGridIdxCol = 0;
        _minLoadedGridIdxRow = 0;
        _minLoadedGridIdxCol = 0;

        SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.OnMapStatusStepIdxSimulateChange += OnMapStatusStepIdxSimulateChange;
        SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.OnMapStatusStepIdxRealChange += OnMapStatusStepIdxRealChange;
    }

    #region cache data process
    public static string GetCachedFilePath(string mapId)
    {
        string cachedFilePath = string.Format("{0}/{1}.cache", SelbeRix.AssetPathDefine.ArchivesPath, mapId);
        return cachedFilePath;
    }

    IEnumerator LoadMapCacheFile(string mapId)
    {
        string cachedFilePath = GetCachedFilePath(mapId);
        if (!File.Exists(cachedFilePath))
        {
            yield return GenerateCacheFile(mapId);
        }

        if (_tmpCachedMapData == null && File.Exists(cachedFilePath))
        {
            PBMap map = SelbeRix.ProtoBufUtility.LoadPbFromBinFile<PBMap>(cachedFilePath);
            if (map == null || map.map_timestamp != SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().PlayerData.map_cache_timestamp)    //如果解析失败或者时间戳不一致，则需要重新生成缓存文件
            {
                yield return GenerateCacheFile(mapId);
                map = SelbeRix.ProtoBufUtility.LoadPbFromBinFile<PBMap>(cachedFilePath);
                if (map == null)    //重新生成一份缓存，还解析失败，无法继续
                {
                    yield break;
                }
            }
            _tmpCachedMapData = map;
        }

        if (_tmpCachedMapData == null)   //无有效可读取的缓存文件
        {
            yield break;
        }

        //此时map必定是有效的，加载完成，处理加载未保存到服务器的地图状态数据
        yield return CheckProcessUnSavedMapStatusData();
    }

    IEnumerator GenerateCacheFile(string mapId)
    {
        MapDataLoader<PBMap> loader = DeserializeMapDataAsync(mapId);
        yield return loader;
        if (loader.Data == null)
            yield break;

        PBMap map = loader.Data;
        Dictionary<int, PBMapGridStatusData> statusDatas = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.MapStatusData;
        yield return ProcessCacheFile(map, statusDatas);
        SaveCacheFile(map);
        _tmpCachedMapData = map;
    }

    IEnumerator CheckProcessUnSavedMapStatusData()
    {
        if (_tmpCachedMapData != null)
        {
            Dictionary<int, PBMapGridStatusData> unsavedStatusDatas = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.UnSavedMapStatusData;
            if (unsavedStatusDatas.Count > 0)
            {
                yield return ProcessCacheFile(_tmpCachedMapData, unsavedStatusDatas);
                SaveCacheFile(_tmpCachedMapData);
                SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.ClearUnSavedMapStatusData();
            }
        }
    }

    IEnumerator ProcessCacheFile(PBMap map, Dictionary<int, PBMapGridStatusData> statusDatas)
    {
        Dictionary<int, int> tmpGridIdxToIdxInList = new Dictionary<int, int>();
        foreach (KeyValuePair<int, PBMapGridStatusData> p in statusDatas)
        {
            tmpGridIdxToIdxInList.Clear();

            PBMapGridStatusData statusData = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.GetMapStatusData(p.Key);
            if (statusData == null)
            {
                continue;
            }

            int chunkIdx;   //gridIdx在第几个chunk里
            int gridIdxInChunk; //gridIdx在chunk里的第几个
            GetChunkIdxByGridIdx(map.col, map.row, map.chunk_size, p.Key, out chunkIdx, out gridIdxInChunk);

            //缓存的gridIdx不存在时，忽略处理
            if (chunkIdx < 0 || chunkIdx >= map.chunks.Count)
            {
                continue;
            }

            PBMapChunk chunk = map.chunks[chunkIdx];
            if (gridIdxInChunk < 0 || gridIdxInChunk > chunk.grids.Count)
            {
                continue;
            }

            //拿到statusData里有作用的状态数据
            MapDataLoader<PBMapStatus> statusLoader = GetMapStatusAsync(statusData.status_id);
            yield return statusLoader;

            PBMapStatus mapStatus = statusLoader.Data;
            if (mapStatus == null)
            {
                continue;
            }

            if (statusData.step_idx < 0 || statusData.step_idx >= mapStatus.steps.Count)
            {
                continue;
            }

            PBMapStatusStep mapStatusStep = mapStatus.steps[statusData.step_idx];

            //找到在mapStatus的grids中第几个，缓存记录下
            int idxInStatusList;
            if (!tmpGridIdxToIdxInList.TryGetValue(p.Key, out idxInStatusList))
            {
                for (int index = 0; index < mapStatus.grid_idxes.Count; index++)
                {
                    tmpGridIdxToIdxInList.Add(mapStatus.grid_idxes[index], index);
                }
            }

            if (!tmpGridIdxToIdxInList.TryGetValue(p.Key, out idxInStatusList))
            {
                continue;
            }

            if (idxInStatusList < 0 || idxInStatusList >= mapStatusStep.grids.Count)
            {
                continue;
            }

            PBMapGrid overrideGrid = mapStatusStep.grids[idxInStatusList];
            if (overrideGrid == null)
            {
                continue;
            }

            PBMapGrid grid = chunk.grids[gridIdxInChunk];
            grid.available &= overrideGrid.available;

            PBMapGridLayer[] gridLayers = new PBMapGridLayer[(int)EMapGridLayer.ML_Count];
            //先填充初始数据
            for (int index = 0; index < grid.layers.Count; index++)
            {
                gridLayers[(int)grid.layers[index].layer] = grid.layers[index];
            }

            PBMapGridLayer[] overrideGridLayers = new PBMapGridLayer[(int)EMapGridLayer.ML_Count];
            //用覆盖层数据更新
            for (int index = 0; index < overrideGrid.layers.Count; index++)
            {
                overrideGridLayers[(int)overrideGrid.layers[index].layer] = overrideGrid.layers[index];
            }

            for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
            {
                //跳过不处理的层级
                if (gridLayers[i]?.type == EMapGridLayerBindType.MBT_Weed)
                {
                    continue;
                }

                gridLayers[i] = overrideGridLayers[i];
            }

            grid.layers.Clear();
            //重新填充数据
            for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
            {
                if (gridLayers[i] != null)
                {
                    grid.layers.Add(gridLayers[i]);
                }
            }
        }
    }

    void SaveCacheFile(PBMap map, string timestamp = null)
    {
        if (SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic != null)
        {
            string playerArchivesPath = SelbeRix.AssetPathDefine.ArchivesPath;
            if (!Directory.Exists(playerArchivesPath))
            {
                Directory.CreateDirectory(playerArchivesPath);
            }
            if (!string.IsNullOrEmpty(timestamp))   //保存时，基于服务端时间，生成地图时间戳
            {
                map.map_timestamp = timestamp;
            }
            string cachedFilePath = GetCachedFilePath(_mapId);
            try
            {
                SelbeRix.ProtoBufUtility.SavePbToBinFile<PBMap>(map, cachedFilePath);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 仅动画显示地图状态模拟到指定步骤，不影响真实状态
    /// </summary>
    private void OnMapStatusStepIdxSimulateChange(int gridIdx, string statusId, int stepIdx, ChangeStatusFlag ChangeFlag)
    {
        if (gridContainer == null || _map == null)
        {
            return;
        }

        GridElement grid = gridContainer[gridIdx];
        if (grid == null)
        {
            return;
        }

        PBMapGridStatusData statusData = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.GetMapStatusData(gridIdx);
        if (statusData == null)
        {
            return;
        }

        grid.available &= statusData.available;

        if (string.IsNullOrEmpty(statusData.status_id))
        {
            return;
        }

        PBMapGrid overrideGrid = GetMapStatusOverrideGridData(gridIdx, statusData);
        if (overrideGrid == null)
        {
            return;
        }

        LoadMapGridDiff(grid, overrideGrid, ChangeFlag);
    }

    private void OnMapStatusStepIdxRealChange(int gridIdx, string statusId, int stepIdx)
    {
        if (_map == null)
        {
            return;
        }
        PBMapStatus status = GetMapStatus(statusId);
        if (status == null)
        {
            return;
        }

        if (stepIdx < 0 || stepIdx >= status.steps.Count)
        {
            return;
        }

        int idxInStatusList;
        if (!_gridIdxToIdxInList.TryGetValue(gridIdx, out idxInStatusList))
        {
            return;
        }

        PBMapStatusStep step = status.steps[stepIdx];
        if (idxInStatusList < 0 || idxInStatusList >= step.grids.Count)
        {
            return;
        }
        
        int chunkIdx;
        int gridIdxInChunk;
        GetChunkIdxByGridIdx(_map.col, _map.row, _map.chunk_size, gridIdx, out chunkIdx, out gridIdxInChunk);
        if (chunkIdx < 0 || chunkIdx >= _map.chunks.Count)
        {
            return;
        }

        PBMapChunk chunk = _map.chunks[chunkIdx];
        if (gridIdxInChunk < 0 || gridIdxInChunk > chunk.grids.Count)
        {
            return;
        }

        PBMapGrid grid = chunk.grids[gridIdxInChunk];
        PBMapGrid overrideGrid = step.grids[idxInStatusList];

        PBMapGridLayer[] gridLayers = new PBMapGridLayer[(int)EMapGridLayer.ML_Count];
        //先填充初始数据
        for (int index = 0; index < grid.layers.Count; index++)
        {
            gridLayers[(int)grid.layers[index].layer] = grid.layers[index];
        }

        PBMapGridLayer[] overrideGridLayers = new PBMapGridLayer[(int)EMapGridLayer.ML_Count];
        //用覆盖层数据更新
        for (int index = 0; index < overrideGrid.layers.Count; index++)
        {
            overrideGridLayers[(int)overrideGrid.layers[index].layer] = overrideGrid.layers[index];
        }

        for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
        {
            //跳过不处理的层级
            if (gridLayers[i]?.type == EMapGridLayerBindType.MBT_Weed)
            {
                continue;
            }

            gridLayers[i] = overrideGridLayers[i];
        }

        grid.layers.Clear();
        //重新填充数据
        for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
        {
            if (gridLayers[i] != null)
            {
                grid.layers.Add(gridLayers[i]);
            }
        }
    }

    public ChangeStatusFlag ChangeMapStatusStep(string statusId, int stepIdx)
    {
        DebugWrapper.GetInstance().Log(string.Format("切换地图状态 , 区域: {0} 步骤: {1}", statusId, stepIdx));
        if (_map == null)
        {
            return null;
        }

        if(isVirtual)
        {
            VirtualChangeFlag = new VirtualChange(statusId, stepIdx);
        }

        ChangeStatusFlag flag = new ChangeStatusFlag();
        StartCoroutine(ChangeMapStatusStepAsync(statusId, stepIdx, flag));
        return flag;
    }

    private IEnumerator ChangeMapStatusStepAsync(string statusId, int stepIdx, ChangeStatusFlag ChangeFlag)
    {
        if (_map == null)
        {
            yield break;
        }

        PBMapStatus status = GetMapStatus(statusId);
        if (status == null)
        {
            MapDataLoader<PBMapStatus> statusLoader = GetMapStatusAsync(statusId);
            yield return statusLoader;
            status = statusLoader.Data;
        }
        if (status == null || stepIdx < 0 || stepIdx >= status.steps.Count)
        {
            ChangeFlag.issued = true;
            yield break;
        }

        PBMapStatusStep step = status.steps[stepIdx];
        List<Coroutine> setting = new List<Coroutine>();
        for (int i = 0; i < step.grids.Count; i++)
        {
            if (!step.grids[i].justAvailableFlag)
            {
                if (_gridIdxToIdxInList.ContainsKey(step.grids[i].grid_idx))
                {
                    _gridIdxToIdxInList.Remove(step.grids[i].grid_idx);
                }
                _gridIdxToIdxInList.Add(step.grids[i].grid_idx, i);
                setting.Add(StartCoroutine(SetMapStatus(step.grids[i].grid_idx, statusId, stepIdx, step.grids[i].available, ChangeFlag)));
            }
            else
            {
                SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.SetMapStatusStepIdx(step.grids[i].grid_idx, string.Empty, 0, false, true,ChangeFlag);
            }
        }
        foreach (Coroutine c in setting) yield return c;
        ChangeFlag.issued = true;
    }

    public IEnumerator SetMapStatus(int gridIdx, string statusId, int stepIdx, bool available, ChangeStatusFlag ChangeFlag)
    {
        yield return GetMapStatusOverrideGridDataAsync(gridIdx, statusId, stepIdx);
        SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.SetMapStatusStepIdx(gridIdx, statusId, stepIdx, available, false,ChangeFlag);
    }
    #endregion

    public class MapDataLoader<T> : CustomYieldInstruction where T : class
    {
        public bool _keepWaiting;
        public T _data;

        public MapDataLoader()
        {
            _keepWaiting = true;
            _data = null;
        }

        override public bool keepWaiting
        {
            get { return _keepWaiting; }
        }

        public T Data
        {
            get { return _data; }
        }
    }

    public class ChangeStatusFlag : CustomYieldInstruction
    {
        override public bool keepWaiting
        {
            get
            {
                if (flags.Count == 0)
                {
                    return !issued;
                }
                bool flag = issued;
                foreach(KeyValuePair<string,bool> p in flags)
                {
                    flag = flag && p.Value;
                }
                if(flag)
                {
                    flags = new Dictionary<string, bool>();
                }
                return !flag;
            }
        }

        private Dictionary<string, bool> flags = new Dictionary<string, bool>();
        public bool issued; // every grid of the step has been handed its change

        public ChangeStatusFlag()
        {
        }

        public void StartChange(string gridIdx)
        {
            if(!flags.ContainsKey(gridIdx))
            {
                flags.Add(gridIdx, false);
            }
            else
            {
                flags[gridIdx] = false;
            }
        }

        public void CompleteChange(string gridIdx)
        {
            if (flags.ContainsKey(gridIdx))
            {
                flags[gridIdx] = true;
            }
        }
    }

    public class VirtualChange
    {
        public string statusId;
        public int stepIdx;
        public VirtualChange(string id,int idx)
        {
            statusId = id;
            stepIdx = idx;
        }
    }

    public static string DefaultMapId = "MapTest";

    /// <summary>
    /// 等待Load加载完成后开始Update
    /// </summary>
    private void Update()
    {
        //执行地图数据流式Load，在角色位置Update之前执行
        if (gridContainer != null && _state == eInitState.LoadFinished)
        {
            if (CameraController.instance.enabled)
            {
                Vector3 CamPosition = CameraController.instance.transform.position;
                CamPosition.z = 0;
                UpdateCenterPos( CamPosition);
            }

            if (_centerIdx != _nextCenterIdx && !DisableStreaming)
            {
                StreamingLoadMap(_nextCenterIdx);
            }

            if (FirstTimeLoadResCount > 0 && FirstTimeLoadResFlag.Count < 1 ||
                FirstTimeLoadResCount < 1)
            {
                FirstTimeLoadResCount = 0;  //很多地方会调用Update，此方法执行代码只会执行一次
                
                if (!alreadyLoaded)
                {
                    alreadyLoaded = true;
                    ClientEventManager.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Map_LoadFinished, true, 0f, new object[0]);
                }
            }
        }
    }

    private bool alreadyLoaded = false;
    /// <summary>
    /// 保存当前已加载的地图状态到缓存
    /// </summary>
    public void SaveMapCache(string timestamp)
    {
        if (_state == eInitState.LoadFinished && _map != null)
        {
            SaveCacheFile(_map, timestamp);
            if (SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.UnSavedMapStatusData.Count > 0)
            {
                SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.ClearUnSavedMapStatusData();
            }
        }

    }

    /// <summary>
    /// 主摄像机位置发生变化时，更新中心点
    /// </summary>
    bool _processedCamera = false;
    Vector3 _oldPos = Vector3.zero;
    public void UpdateCenterPos(Vector3 pos)
    {
        //跳过初始化时的特殊情况
        if (_processedCamera)
        {
            if (Vector3.Distance(_oldPos, pos) < float.Epsilon)
            {
                return;
            }
        }
        else
        {
            _processedCamera = true;
        }
        _oldPos = pos;
        int nextCenterIdx = CameraController.instance.GetGridIndexByPos();
        if (nextCenterIdx == _centerIdx)
        {
            return;
        }
        _nextCenterIdx = nextCenterIdx;
    }

    /// <summary>
    /// 判断某坐标是否已经加载出来了
    /// </summary>
    public bool IsGridNeedLoaded(int gridIdx)
    {
        int _row = gridIdx / gridContainer.col;
        int _col = gridIdx % gridContainer.col;
        //是否已在队列中，已在队列中不进行再次处理
        return (_row >= _minLoadedGridIdxRow && _col >= _minLoadedGridIdxCol && _row <= _maxLoadedGridIdxRow && _col <= _maxLoadedGridIdxCol);
    }

    /// <summary>
    /// 根据网格索引计算该网格在第几个chunk中以及是该chunk的第几个
    /// </summary>
    /// <param name="colSize"></param>
    /// <param name="rowSize"></param>
    /// <param name="chunkSize"></param>
    /// <param name="gridIdx"></param>
    /// <param name="chunkIdx"></param>
    /// <param name="gridIdxInChunk"></param>
    public void GetChunkIdxByGridIdx(int colSize, int rowSize, int chunkSize, int gridIdx, out int chunkIdx, out int gridIdxInChunk)
    {
        int chunkCol = colSize / chunkSize;
        int chunkRow = rowSize / chunkSize;
        if (colSize % chunkSize != 0)
        {
            chunkCol++;
        }
        if (rowSize % chunkSize != 0)
        {
            chunkRow++;
        }

        int gridRowIdx = gridIdx / colSize;
        int gridColIdx = gridIdx % colSize;

        int chunkRowIdx = gridRowIdx / chunkSize;
        int chunkColIdx = gridColIdx / chunkSize;

        chunkIdx = chunkRowIdx * chunkCol + chunkColIdx;

        int gridRowIdxInChunk = gridRowIdx % chunkSize;
        int gridColIdxInChunk = gridColIdx % chunkSize;

        gridIdxInChunk = gridRowIdxInChunk * Mathf.Min(chunkSize, colSize - chunkColIdx * chunkSize) + gridColIdxInChunk;
    }

    #region 地图数据序列化
    MapDataLoader<PBMap> DeserializeMapDataAsync(string mapId)
    {
        MapDataLoader<PBMap> loader = new MapDataLoader<PBMap>();
        StartCoroutine(InnerDeserializeMapDataAsync(mapId, loader));
        return loader;
    }

    IEnumerator InnerDeserializeMapDataAsync(string mapId, MapDataLoader<PBMap> loader)
    {

        string path = string.Format("{0}/{1}.map", GameDefines.DIRECTORY_SAVEDATA_MAP, mapId);
        byte[] bytes = null;
        UnityWebRequest www = UnityWebRequest.Get(path);
        yield return www.SendWebRequest();

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            loader._keepWaiting = false;
            yield break;
        }
        
        bytes = www.downloadHandler.data;
        try
        {
            MemoryStream ms = new MemoryStream(bytes);
            StreamReader sr = new StreamReader(ms);

#if UNITY_EDITOR
            if (GameDefines.MAP_XML_FILE)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PBMap));
                loader._data = serializer.Deserialize(sr) as PBMap;
            }
            else
#endif
                loader._data = ProtoBuf.Serializer.Deserialize<PBMap>(ms);
            sr.Close();
            ms.Close();
            yield break;
        }
        catch (Exception)
        {
            yield break;
        }
        finally
        {
            loader._keepWaiting = false;
        }
    }
    #endregion



    void Start()
    {
        _loadResEnd = LoadResEnd;
    }

    public IEnumerator LoadMap()
    {
        if (_state != eInitState.Empty)
        {
            _state = eInitState.Empty;
            yield break;
        }

        _state = eInitState.Loading;
        _loadBreak = false;
        if (_cachedMap != null)
        {
            _map = _cachedMap;
        }
        else
        {
            string mapId = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.MapId;
            if (string.IsNullOrEmpty(mapId))
            {
                mapId = DefaultMapId;
            }
            if (string.IsNullOrEmpty(mapId))
            {
                _state = eInitState.Empty;
                yield break;
            }

            _mapId = mapId;

            yield return LoadMapCacheFile(mapId);
            if (_tmpCachedMapData == null)
            {
                _state = eInitState.Empty;
                yield break;
            }

            _cachedMap = _map = _tmpCachedMapData;
            _tmpCachedMapData = null;
        }

        int index = 0;
        gridContainer = new GridContainer(_map);
        gridContainer.CreateGrid(null, _map, content);

        for (int i = 0; i < _map.chunks.Count; i++)
        {
            PBMapChunk chunk = _map.chunks[i];
            for (index = 0; index < chunk.grids.Count; ++index)
            {
                PBMapGrid grid = chunk.grids[index];
                GridElement gridElement = gridContainer[grid.grid_idx];

                if (gridElement == null)
                {
                    continue;
                }

                gridElement.available &= grid.available;
                for (int j = 0; j < grid.layers.Count; ++j)
                {
                    PBMapGridLayer gridLayer = grid.layers[j];

                    if (gridLayer == null)
                    {
                        continue;
                    }

                    LoadMapGridForProxy(gridElement, gridLayer);
                }
            }
        }
        NeedFirstTimeLoaded = true;
        _state = eInitState.LoadFinished;
    }

    public IEnumerator UnLoadMap()
    {
        if (_state == eInitState.Loading)
        {
            _loadBreak = true;

            while (_state == eInitState.Loading)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        if (_state == eInitState.Empty)
        {
            yield break;
        }

        _state = eInitState.Unloading;
        foreach (int idx in _chunkIdxes)
        {
            PBMapChunk chunk = _map.chunks[idx];
            UnLoadMapChunk(chunk, true, true);
        }

        gridContainer = null;
        publicTriggers.Clear();
        bluePrints.Clear();
        _status.Clear();
        _gridIdxToIdxInList.Clear();
        _chunkIdxes.Clear();
        _loadingStatus.Clear();
        _loadingStatusRequest.Clear();
        _swapChunkIdxes.Clear();
        Array.Clear(_cachedChunkIdxes, 0, _cachedChunkIdxes.Length);
        _map = null;
        _lastMidLoadChunkIdx = -1;
        _centerIdx = -1;
        _nextCenterIdx = -1;
        _maxLoadedGridIdxRow = 0;
        _maxLoadedGridIdxCol = 0;
        _minLoadedGridIdxRow = 0;
        _minLoadedGridIdxCol = 0;
        NeedFirstTimeLoaded = false;
        FirstTimeLoadResCount = 0;
        FirstTimeLoadResFlag = null;
        _oldPos = Vector3.zero;
        _processedCamera = false;
        _state = eInitState.Empty;
        alreadyLoaded = false;

    }

    private void UnLoadMapChunk(PBMapChunk chunk, bool setParent = false, bool deactive = false)
    {
        for (int i = 0; i < chunk.grids.Count; ++i)
        {
            PBMapGrid grid = chunk.grids[i];
            GridElement gridElement = gridContainer[grid.grid_idx];
            UnLoadMapGrid(gridElement, setParent, deactive);
        }
    }

    private void UnLoadMapGrid(GridElement gridElement, bool setParent = false, bool deactive = false)
    {
        for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
        {
            MapElement element = gridElement[(EMapGridLayer)i];
            if (element != null)
            {
                if (element.type == EMapGridLayerBindType.MBT_PublicTrigger || element.type == EMapGridLayerBindType.MBT_BluePrint)
                {
                    continue;
                }

                deactive = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.JudgeHasUnconfirmElement(gridElement.elementID) ? true : deactive;
                UnLoadMapElement(gridElement, element.layer, setParent, deactive);
            }
        }
    }


    private void UnLoadMapElement(GridElement gridElement, EMapGridLayer layer, bool setParent = false, bool deactive = false)
    {
        MapElement element = gridElement[layer];
        if (element == null)
        {
            return;
        }

        SpecialElement special = element.m_SpecialElement;
        if (special != null)
        {
            special.OnUnLoad();
        }
        else
        {
            MapResBase proxy = gridElement.GetProxy(layer);
            if (proxy != null)
            {
                MapResBase mrb = proxy;
                if (mrb != null)
                {
                    mrb.OnUnLoad();
                }
            }
        }

        MapResLoadManager.instance.UnLoadRes(gridElement.elementID, layer, setParent, deactive);

        gridElement[layer] = null;
    }

    /// <summary>
    /// 设置触发器的状态
    /// </summary>
    /// <param name="areaId"></param>
    /// <param name="state"></param>
    public void ChangeTriggerState(int areaId, bool state)
    {
        List<int> areaBuildIds = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.GetAreaTriggerIds(areaId);

        PublicTrigger firstPt = null;
        if (areaBuildIds != null)
        {
            foreach (int id in areaBuildIds)
            {
                PublicTrigger curPt = BuildingManager.instance.GetPublicTrigger(id);
                if (firstPt == null)
                {
                    firstPt = curPt;
                }
                if (id < firstPt.buildId)
                {
                    firstPt = curPt;
                }
                curPt.ShowTrigger(state);
            }
        }
        if (state && firstPt != null)
        {
            CameraController.GetInstance().MoveToPos(firstPt.transform.position, true, null, false, 1.0f);
        }
    }
    #region 地图状态数据获取
    /// <summary>
    /// 得到目标地图状态减少的数据对象集合
    /// </summary>
    /// <param name="statusId"></param>
    /// <param name="stepIdx"></param>
    /// <returns></returns>
    public List<GridElementReduce> GetMapStatusStepGridsReduce(string statusId, int stepIdx)
    {
        PBMapStatus status = GetMapStatus(statusId);
        if (status == null)
        {
            return null;
        }

        if (stepIdx < 0 || stepIdx >= status.steps.Count)
        {
            return null;
        }

        PBMapStatusStep step = status.steps[stepIdx];
        if (step == null)
        {
            return null;
        }

        List<GridElementReduce> reduces = new List<GridElementReduce>();

        //逐个列算将要移除的格子有那些
        for (int i = 0; i < status.grid_idxes.Count; i++)
        {
            GridElementReduce reduce = new GridElementReduce();
            GridElement gridElement = gridContainer[status.grid_idxes[i]];

            reduce.GridIdx = gridElement.elementID;
            reduce.Pivot = gridElement.pivot;
            for (int j = 0; j < ((int)EMapGridLayer.ML_Count); j++)
            {
                PBMapGridLayer layer = MapUtility.GetGridLayer(step.grids[i], (EMapGridLayer)j);
                MapElement element = gridElement[(EMapGridLayer)j];

                if (element == null)
                {
                    continue;
                }
                //全新的
                if (layer == null || !layer.asset_path.Equals(element.assetsPath))
                {
                    reduce.Elements[j] = element;
                }
            }
            reduces.Add(reduce);
        }

        return reduces;
    }

    public class GridElementReduce
    {
        public int GridIdx;

        public UnityEngine.Vector3 Pivot;

        public MapElement[] Elements = new MapElement[(int)EMapGridLayer.ML_Count];
    }

    /// <summary>
    /// 得到目标地图状态减少的数据对象集合
    /// </summary>
    /// <param name="statusId"></param>
    /// <param name="stepIdx"></param>
    /// <returns></returns>
    public MapDataLoader<List<GridElementReduce>> GetMapStatusStepGridsReduceAsync(string statusId, int stepIdx)
    {
        MapDataLoader<List<GridElementReduce>> loader = new MapDataLoader<List<GridElementReduce>>();
        StartCoroutine(InnerGetMapStatusStepGridsReduceAsync(statusId, stepIdx, loader));
        return loader;
    }

    IEnumerator InnerGetMapStatusStepGridsReduceAsync(string statusId, int stepIdx, MapDataLoader<List<GridElementReduce>> loader)
    {
        PBMapStatus status = GetMapStatus(statusId);
        if (status == null)
        {
            MapDataLoader<PBMapStatus> statusLoader = GetMapStatusAsync(statusId);

            yield return statusLoader;

            status = statusLoader.Data;
        }

        if (status == null || stepIdx < 0 || stepIdx >= status.steps.Count)
        {
            loader._keepWaiting = false;
            yield break;
        }

        PBMapStatusStep step = status.steps[stepIdx];
        if (step == null)
        {
            loader._keepWaiting = false;
            yield break;
        }

        List<GridElementReduce> increases = new List<GridElementReduce>();

        //逐个列算将要移除的格子有那些
        for (int i = 0; i < status.grid_idxes.Count; i++)
        {
            GridElementReduce reduce = new GridElementReduce();
            GridElement gridElement = gridContainer[status.grid_idxes[i]];

            reduce.GridIdx = gridElement.elementID;
            reduce.Pivot = gridElement.pivot;
            for (int j = 0; j < ((int)EMapGridLayer.ML_Count); j++)
            {
                PBMapGridLayer layer = MapUtility.GetGridLayer(step.grids[i], (EMapGridLayer)j);
                MapElement element = gridElement[(EMapGridLayer)j];

                if (element == null)
                {
                    continue;
                }
                //全新的
                if (layer == null || !layer.asset_path.Equals(element.assetsPath))
                {
                    reduce.Elements[j] = element;
                }
            }
            increases.Add(reduce);
        }

        loader._data = increases;
        loader._keepWaiting = false;
    }
    #endregion

    /// <summary>
    /// 按地图状态信息获取地图元素上挂载的对象组件
    /// </summary>
    /// <param name="statusId"></param>
    /// <returns></returns>
    public List<T> GetElementComponents<T>(string statusId)
    {
        PBMapStatus status = GetMapStatus(statusId);
        if (status == null)
        {
            return null;
        }

        List<T> components = new List<T>();
        for (int i = 0; i < status.grid_idxes.Count; i++)
        {
            GridElement gridElement = gridContainer[status.grid_idxes[i]];
            for (int j = 0; j < ((int)EMapGridLayer.ML_Count); j++)
            {
                MapElement element = gridElement[(EMapGridLayer)j];
                if (element != null)
                {
                    T component = element.GetComponent<T>();
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }
            }
        }

        return components;
    }

    /// <summary>
    /// 按地图状态信息获取地图元素上挂载的对象组件
    /// </summary>
    /// <param name="statusId"></param>
    /// <returns></returns>
    public MapDataLoader<List<T>> GetElementComponentsAsync<T>(string statusId)
    {
        MapDataLoader<List<T>> loader = new MapDataLoader<List<T>>();
        StartCoroutine(GetElementComponentsAsync<T>(statusId, loader));
        return loader;
    }

    IEnumerator GetElementComponentsAsync<T>(string statusId, MapDataLoader<List<T>> loader)
    {
        PBMapStatus status = GetMapStatus(statusId);
        if (status == null)
        {
            MapDataLoader<PBMapStatus> statusLoader = GetMapStatusAsync(statusId);

            yield return statusLoader;

            status = statusLoader.Data;
        }

        if (status == null)
        {
            loader._keepWaiting = false;
            yield break;
        }

        List<T> result = new List<T>();
        for (int i = 0; i < status.grid_idxes.Count; i++)
        {
            GridElement gridElement = gridContainer[status.grid_idxes[i]];
            for (int j = 0; j < ((int)EMapGridLayer.ML_Count); j++)
            {
                MapElement element = gridElement[(EMapGridLayer)j];
                if (element != null)
                {
                    T component = element.GetComponent<T>();
                    if (component != null)
                    {
                        result.Add(component);
                    }
                }
            }
        }
        loader._data = result;
        loader._keepWaiting = false;
    }

    /// <summary>
    /// 保存地图
    /// </summary>
    public void SaveMap()
    {
    }

    void OnDrawGizmosSelected()
    {
        if (gridContainer == null)
        {
            return;
        }
        foreach (GridElement grid in gridContainer)
        {
            Gizmos.color = grid.available ? Color.green : Color.red;
            Gizmos.DrawCube(grid.pivot, Vector3.one * 0.2f);
        }
    }

    #region 地图缓存数据保存与读取

    //外部使用的地图状态数据
    public PBMapStatus GetMapStatus(string statusId)
    {
        PBMapStatus status;
        if (_status.TryGetValue(statusId, out status))
        {
            return status;
        }
        return null;
    }

    public MapDataLoader<PBMapStatus> GetMapStatusAsync(string statusId)
    {
        MapDataLoader<PBMapStatus> loader = new MapDataLoader<PBMapStatus>();
        StartCoroutine(LoadMapStatusAsync(statusId, loader));
        return loader;
    }

    IEnumerator LoadMapStatusAsync(string statusId, MapDataLoader<PBMapStatus> loader)
    {
        if (string.IsNullOrEmpty(statusId))
        {
            loader._keepWaiting = false;
            yield break;
        }

        PBMapStatus status;
        if (_status.TryGetValue(statusId, out status))
        {
            loader._data = status;
            loader._keepWaiting = false;
            yield break;
        }

        if (_loadingStatus.Contains(statusId))
        {
            Queue<MapDataLoader<PBMapStatus>> loaders;
            if (!_loadingStatusRequest.TryGetValue(statusId, out loaders))
            {
                loaders = new Queue<MapDataLoader<PBMapStatus>>();
                _loadingStatusRequest.Add(statusId, loaders);
            }
            loaders.Enqueue(loader);
            yield break;
        }
        _loadingStatus.Add(statusId);

        string path = string.Format("{0}/{1}/{2}.{3}.status", GameDefines.DIRECTORY_SAVEDATA_QUEST, _mapId, _mapId, statusId);
        byte[] bytes = null;
        UnityWebRequest www = UnityWebRequest.Get(path);
        yield return www.SendWebRequest();
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            _loadingStatus.Remove(statusId);
            loader._keepWaiting = false;
            OnLoadMapStatusFinished(statusId, null);
            yield break;
        }

        bytes = www.downloadHandler.data;
        MemoryStream ms = null;
        StreamReader sr = null;
        try
        {
            ms = new MemoryStream(bytes);
            sr = new StreamReader(ms);
#if UNITY_EDITOR
            if (GameDefines.MAP_XML_FILE)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PBMapStatus));
                loader._data = serializer.Deserialize(sr) as PBMapStatus;
            }
            else
#endif
            {

                loader._data = ProtoBuf.Serializer.Deserialize<PBMapStatus>(ms);
            }
            if (loader._data != null)
            {
                _status.Add(statusId, loader._data);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
            if (ms != null)
            {
                ms.Close();
            }
            _loadingStatus.Remove(statusId);
            loader._keepWaiting = false;
        }
        OnLoadMapStatusFinished(statusId, loader._data);
        yield break;
    }

    private void OnLoadMapStatusFinished(string statusId, PBMapStatus mapStatus)
    {
        Queue<MapDataLoader<PBMapStatus>> loaders;
        if (_loadingStatusRequest.TryGetValue(statusId, out loaders))
        {
            while (loaders.Count > 0)
            {
                MapDataLoader<PBMapStatus> another = loaders.Dequeue();
                another._data = mapStatus;
                another._keepWaiting = false;
            }
        }
    }

    //读取单个地图在任一状态的覆盖层
    public PBMapGrid GetMapStatusOverrideGridData(int gridIdx, PBMapGridStatusData data)
    {
        if (_map == null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(data.status_id))
        {
            return null;
        }

        PBMapStatus status = GetMapStatus(data.status_id);
        if (status == null)
        {
            return null;
        }

        int idxInStatusList = -1;
        if (!_gridIdxToIdxInList.TryGetValue(gridIdx, out idxInStatusList))
        {
            return null;
        }

        if (data.step_idx < 0 || data.step_idx >= status.steps.Count ||
            idxInStatusList < 0 || idxInStatusList >= status.steps[data.step_idx].grids.Count)
        {
            return null;
        }

        return status.steps[data.step_idx].grids[idxInStatusList];
    }

    public MapDataLoader<PBMapGrid> GetMapStatusOverrideGridDataAsync(int gridIdx, PBMapGridStatusData statusData, System.Action<PBMapGrid> onLoadCompleted = null)
    {
        MapDataLoader<PBMapGrid> loader = new MapDataLoader<PBMapGrid>();
        StartCoroutine(LoadMapStatusOverrideGridDataAsync(gridIdx, statusData.status_id, statusData.step_idx, loader, onLoadCompleted));
        return loader;
    }

    public MapDataLoader<PBMapGrid> GetMapStatusOverrideGridDataAsync(int gridIdx, string statusId, int stepIdx)
    {
        MapDataLoader<PBMapGrid> loader = new MapDataLoader<PBMapGrid>();

        StartCoroutine(LoadMapStatusOverrideGridDataAsync(gridIdx, statusId, stepIdx, loader));
        return loader;
    }

    IEnumerator LoadMapStatusOverrideGridDataAsync(int gridIdx, string statusId, int stepIdx, MapDataLoader<PBMapGrid> loader, System.Action<PBMapGrid> onLoadCompleted = null)
    {
        if (_map == null)
        {
            loader._keepWaiting = false;
            if (onLoadCompleted != null)
            {
                onLoadCompleted(null);
            }
            yield break;
        }

        if (string.IsNullOrEmpty(statusId))
        {
            loader._keepWaiting = false;
            if (onLoadCompleted != null)
            {
                onLoadCompleted(null);
            }
            yield break;
        }

        PBMapStatus masterStatus = GetMapStatus(statusId);
        if (masterStatus == null)
        {
            MapDataLoader<PBMapStatus> statusLoader = GetMapStatusAsync(statusId);

            yield return statusLoader;
            if (statusLoader.Data == null)
            {
                loader._keepWaiting = false;
                if (onLoadCompleted != null)
                {
                    onLoadCompleted(null);
                }
                yield break;
            }

            masterStatus = statusLoader.Data;
        }

        if (masterStatus == null)
        {
            loader._keepWaiting = false;
            if (onLoadCompleted != null)
            {
                onLoadCompleted(null);
            }
            yield break;
        }

        int idxInStatusList = -1;
        if (!_gridIdxToIdxInList.TryGetValue(gridIdx, out idxInStatusList))
        {
            PBMapStatusStep step = masterStatus.steps[stepIdx];
            for (int i = 0; i < step.grids.Count; i++)
            {
                if (step.grids[i].grid_idx == gridIdx)
                {
                    idxInStatusList = i;
                    _gridIdxToIdxInList.Add(gridIdx, i);
                    break;
                }
            }
        }

        if (idxInStatusList < 0 || idxInStatusList >= masterStatus.grid_idxes.Count ||
            stepIdx < 0 || stepIdx >= masterStatus.steps.Count)
        {
            loader._keepWaiting = false;
            if (onLoadCompleted != null)
            {
                onLoadCompleted(null);
            }
            yield break;
        }

        loader._data = masterStatus.steps[stepIdx].grids[idxInStatusList];
        loader._keepWaiting = false;
        if (onLoadCompleted != null)
        {
            onLoadCompleted(loader._data);
        }

        yield break;
    }
    #endregion

    #region Streaming地图处理
    /// <summary>
    /// 流式载入地图格子
    /// </summary>
    /// <param name="newCenterIdx">中心格子的布局</param>
    private void StreamingLoadMap(int newCenterIdx)
    {
        if (_state != eInitState.LoadFinished || _map == null || gridContainer == null)
        {
            return;
        }

        //加载超出范围，新中心位置无效
        if (newCenterIdx < 0 || newCenterIdx >= gridContainer.datas.Count)
        {
            return;
        }

        //以新的中心计算出中心格子在哪个Chunk里
        _centerIdx = newCenterIdx;
        int _row = _centerIdx / gridContainer.col;
        int _col = _centerIdx % gridContainer.col;
        int chunkRow = _row / _map.chunk_size;
        int chunkCol = _col / _map.chunk_size;
        int centerChunkIdx = chunkRow * gridContainer.chunkColCount + chunkCol;
        _cachedChunkIdxes[0] = centerChunkIdx;
        //新的中心格子所在的Chunk跟当前已加载的中心格子所在的Chunk相同时，忽略本次处理
        if (centerChunkIdx == _lastMidLoadChunkIdx)
        {
            return;
        }

        _swapChunkIdxes.Clear();

        //计算需要加载格子所在的区域
        _lastMidLoadChunkIdx = centerChunkIdx;

        int startChunkCol = chunkCol - LOAD_CHUNK_COUNT;
        if (startChunkCol < 0)
        {
            startChunkCol = 0;
        }
        _minLoadedGridIdxCol = startChunkCol * _map.chunk_size;

        int startChunkRow = chunkRow - LOAD_CHUNK_COUNT;
        if (startChunkRow < 0)
        {
            startChunkRow = 0;
        }
        _minLoadedGridIdxRow = startChunkRow * _map.chunk_size;

        int endChunkCol = chunkCol + LOAD_CHUNK_COUNT;
        if (endChunkCol >= gridContainer.chunkColCount - 1)
        {
            endChunkCol = gridContainer.chunkColCount - 1;
        }
        _maxLoadedGridIdxCol = endChunkCol * _map.chunk_size + _map.chunk_size - 1;

        int endChunkRow = chunkRow + LOAD_CHUNK_COUNT;
        if (endChunkRow >= gridContainer.chunkRowCount - 1)
        {
            endChunkRow = gridContainer.chunkRowCount - 1;
        }
        _maxLoadedGridIdxRow = endChunkRow * _map.chunk_size + _map.chunk_size - 1;

        //释放不是在加载范围内的格子
        //延迟释放资源加载，因为有一些已经加载的资源在接下来的这一批加载里会用到
        for (int i = startChunkRow; i <= endChunkRow; i++)
        {
            for (int j = startChunkCol; j <= endChunkCol; j++)
            {
                int chunkIdx = i * gridContainer.chunkColCount + j;
                if (_chunkIdxes.Contains(chunkIdx))
                {
                    _chunkIdxes.Remove(chunkIdx);
                }
                else
                {
                    _swapChunkIdxes.Add(chunkIdx);
                }
            }
        }

        foreach (int idx in _chunkIdxes)
        {
            PBMapChunk chunk = _map.chunks[idx];
            UnLoadMapChunk(chunk, false, false);  //保持资源，只Deactive
        }

        //获取第一次要加载的资源数量
        if (NeedFirstTimeLoaded)
        {
            FirstTimeLoadResFlag = new HashSet<int>();
            FirstTimeLoadResCount = 0;
            foreach (int idx in _swapChunkIdxes)
            {
                PBMapChunk chunk = _map.chunks[idx];
                for (int i = 0; i < chunk.grids.Count; ++i)
                {
                    PBMapGrid grid = chunk.grids[i];
                    FirstTimeLoadResFlag.Add(grid.grid_idx);
                }
            }
            FirstTimeLoadResCount = FirstTimeLoadResFlag.Count;
            NeedFirstTimeLoaded = false;
        }

        foreach (int idx in _swapChunkIdxes)
        {
            PBMapChunk chunk = _map.chunks[idx];
            StreamingLoadMapChunk(chunk, FirstTimeLoadResFlag);
        }

        _chunkIdxes.Clear();
        for (int i = startChunkRow; i <= endChunkRow; i++)
        {
            for (int j = startChunkCol; j <= endChunkCol; j++)
            {
                int chunkIdx = i * gridContainer.chunkColCount + j;
                _chunkIdxes.Add(chunkIdx);
            }
        }
    }

    private void StreamingLoadMapChunk(PBMapChunk chunk, HashSet<int> loadResFlag = null)
    {
        for (int i = 0; i < chunk.grids.Count; ++i)
        {
            PBMapGrid grid = chunk.grids[i];
            GridElement gridElement = gridContainer[grid.grid_idx];
            PBMapGridStatusData statusData = SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().MapLogic.GetMapStatusData(grid.grid_idx);
            if (statusData != null)
            {
                gridElement.available &= statusData.available;
                PBMapGrid overrideGrid = GetMapStatusOverrideGridData(grid.grid_idx, statusData);
                if (overrideGrid != null)
                {
                    LoadMapGridDiff(gridElement, overrideGrid, null, true, loadResFlag);
                    continue;
                }
            }
            LoadMapGridDiff(gridElement, grid, null, true, loadResFlag);
        }
    }

    //私有方法：加载格子的某层数据
    /// <summary>
    /// 把格子和格子的新数据中不同的部分刷新加载
    /// </summary>
    /// <param name="gridElement"></param>
    /// <param name="grid"></param>
    private void LoadMapGridDiff(GridElement gridElement, PBMapGrid grid, ChangeStatusFlag ChangeFlag, bool useLoadQueue = false, HashSet<int> loadResFlag = null)
    {
        int elementId = gridElement.elementID;
        bool needLoadRes = IsGridNeedLoaded(elementId);

        PBMapGridLayer[] layersTmp = _layersTemp;
        Array.Clear(layersTmp, 0, layersTmp.Length);
        for (int index = 0; index < grid.layers.Count; ++index)
        {
            layersTmp[(int)grid.layers[index].layer] = grid.layers[index];
        }

        //标记资源等待加载
        for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
        {
            gridElement.SetLoadedState((EMapGridLayer)i, true);
        }

        for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
        {
            bool needUnload = false;
            MapResBase proxy = gridElement.GetProxy((EMapGridLayer)i);
            MapElement element = gridElement[(EMapGridLayer)i];
            var bindType = gridElement.GetBindType((EMapGridLayer)i);

            PBMapGridLayer gridLayer = layersTmp[i];
            //不是已经存在或者要新加载的数据，则不需要处理
            if (proxy == null && element == null && gridLayer == null)
            {
                continue;
            }

            //当前存在数据，且当前代理不为空，判断是否要释放代理
            bool needLoad = false;
            if (proxy != null)
            {
                switch (bindType)
                {
                    case EMapGridLayerBindType.MBT_Normal:
                        {
                            BuildingBase building = proxy as BuildingBase;
                            if (building != null)
                            {
                                if (gridLayer == null || gridLayer.id != building.buildId)
                                {
                                    building.OnUnLoad();

                                    gridElement.SetProxy((EMapGridLayer)i, null);

                                    if (element != null)
                                    {
                                        element.gameObject.transform.SetParent(content);
                                    }

                                    if (building is TownHall)
                                    {
                                        ElementPool<TownHall>.instance.Release(building.gameObject);
                                    }
                                    else if (building is NormalBuilding)
                                    {
                                        ElementPool<NormalBuilding>.instance.Release(building.gameObject);
                                    }
                                    else
                                    {
                                        UnityEngine.Object.Destroy(building.gameObject);
                                    }

                                    needLoad = true;
                                    needUnload = gridLayer != null;
                                }
                            }

                        }
                        break;
                }
            }
            else //proxy为空，只需对比element的数据
            {
                if (element != null)
                {
                    if (gridLayer == null || !element.assetsPath.Equals(gridLayer.asset_path))
                    {
                        needLoad = true;
                        needUnload = gridLayer != null;
                    }
                }
                //当前没数据，加载新数据
                else if (gridLayer != null)
                {
                    needUnload = true;
                }
            }

            //如果需要加载的话
            if (needUnload && gridLayer != null)
            {
                LoadMapGridForProxy(gridElement, gridLayer);
            }

            //只有需要load的时候再做
            if (needLoadRes)
            {
                //需要加载且数据合法
                if (gridLayer != null && !string.IsNullOrEmpty(gridLayer.asset_path))
                {
                    //挂载的是代理  && 代理是不是存在 （代理对象没有变化，微缩模式会不断生成带有新asset_path的代理资源）
                    //楼块类型如果存在代理，需要清理掉重新加载一份
                    //需要加载又不是因为代理被清除
                    if (needUnload || element == null)
                    {
                        gridElement.SetLoadedState((EMapGridLayer)i, false);
                        LoadMapElement(gridElement, gridLayer, needLoad, ChangeFlag, loadResFlag);
                        continue;//这一瞬间等待直接跳过 函数回调时候进行是否需要unload Element
                    }
                }

                //取消原挂载层级模型
                if (needLoad)
                {
                    if (ChangeFlag != null)
                    {
                        ChangeFlag.StartChange(gridElement.elementID + ((EMapGridLayer)i).ToString());
                    }
                    UnLoadMapElement(gridElement, (EMapGridLayer)i, false, true);
                    if (ChangeFlag != null)
                    {
                        ChangeFlag.CompleteChange(gridElement.elementID + ((EMapGridLayer)i).ToString());
                    }
                }
            }
        }

        //只有需要加载的资源才加入等待队列，进度检测以此队列为准
        if (loadResFlag != null)
        {
            bool loaded = true;
            for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
            {
                if (!gridElement.GetLoadedState((EMapGridLayer)i))
                {
                    loaded = false;
                }
            }
            if (loaded)
            {
                loadResFlag.Remove(gridElement.elementID);
            }
        }
    }

    const int LOAD_CHUNK_COUNT = 6;     //中心位置向四周扩散加载的Chunk个数
    private int _lastMidLoadChunkIdx;   //最后一次中心点生成的chunk中的index
    private eInitState _state;
    private bool _loadBreak = false;
    PBMap _map;
    private static PBMapGridLayer[] _layersTemp = new PBMapGridLayer[(int)EMapGridLayer.ML_Count];
    private static PBMap _cachedMap = null;
    private string _mapId;
    private delegate void CallbackBeforeLoadMapGrid(GridElement element, EMapGridLayer layer);


    //地图区域的状态
    Dictionary<string, PBMapStatus> _status = new Dictionary<string, PBMapStatus>();
    //缓存grid对应_status[~].grids中的索引
    Dictionary<int, int> _gridIdxToIdxInList = new Dictionary<int, int>();
    //正在加载的状态
    HashSet<string> _loadingStatus = new HashSet<string>();
    //已经加载完毕，使用的，不能删除，否则引起bug
    Dictionary<string, Queue<MapDataLoader<PBMapStatus>>> _loadingStatusRequest = new Dictionary<string, Queue<MapDataLoader<PBMapStatus>>>();



    int _maxLoadedGridIdxRow;    //最大加载格子在col轴上的id
    int _maxLoadedGridIdxCol;    //最大加载格子在row轴上的id
    int _minLoadedGridIdxRow;    //最小加载格子在col轴上的id
    int _minLoadedGridIdxCol;    //最小加载格子在row轴上的id


    [NonSerialized]
    public bool NeedFirstTimeLoaded = false;
    [NonSerialized]
    public int FirstTimeLoadResCount = 0;
    [NonSerialized]
    public HashSet<int> FirstTimeLoadResFlag;
    [NonSerialized]
    public bool DisableStreaming;


    //预加载中，加载出来的chunkId
    HashSet<int> _chunkIdxes = new HashSet<int>();

    //缓存 待加载的chunkId
    HashSet<int> _swapChunkIdxes = new HashSet<int>();

    //中心 + 周围8块组成九宫
    int[] _cachedChunkIdxes = new int[9];

    //正在加载的资源上下文
    Dictionary<long, LoadResContext> _loadResContext = new Dictionary<long, LoadResContext>();

    void LoadMapElement(GridElement gridElement, PBMapGridLayer layer, bool needUnload, ChangeStatusFlag ChangeFlag, HashSet<int> loadResFlag = null)
    {
        if (ChangeFlag != null)
        {
            ChangeFlag.StartChange(gridElement.elementID + ":" + (int)layer.layer);
        }

        LoadResContext loadResContext = null;
        long key = (((long)gridElement.elementID) << 32) + (int)layer.layer;
        if (_loadResContext.ContainsKey(key))
        {
            loadResContext = _loadResContext[key];
            loadResContext.UpdateData(gridElement, layer, needUnload, ChangeFlag, loadResFlag);
        }
        else
        {
            loadResContext = new LoadResContext(gridElement, layer, needUnload, ChangeFlag, loadResFlag);
            _loadResContext.Add(key, loadResContext);
        }
        MapResLoadManager.instance.LoadRes(gridElement, layer, tempContent, _loadResEnd);
    }

    private System.Action<MapElement, long> _loadResEnd = null;
    private void LoadResEnd(MapElement obj, long key)
    {
        LoadResContext context = _loadResContext[key];
        OnLoadMapElementFinished(obj, context._gridElement, context._layer, context._needUnload, context._changeFlag, context._loadResFlag);
    }

    class LoadResContext
    {
        public GridElement _gridElement;
        public PBMapGridLayer _layer;
        public bool _needUnload;
        public ChangeStatusFlag _changeFlag;
        public HashSet<int> _loadResFlag;

        public LoadResContext(GridElement gridElement, PBMapGridLayer layer, bool needUnload, ChangeStatusFlag ChangeFlag, HashSet<int> loadResFlag)
        {
            _gridElement = gridElement;
            _layer = layer;
            _needUnload = needUnload;
            _changeFlag = ChangeFlag;
            _loadResFlag = loadResFlag;
        }
        public void UpdateData(GridElement gridElement, PBMapGridLayer layer, bool needUnload, ChangeStatusFlag ChangeFlag, HashSet<int> loadResFlag)
        {
            _gridElement = gridElement;
            _layer = layer;
            _needUnload = needUnload;
            _changeFlag = ChangeFlag;
            _loadResFlag = loadResFlag;
        }
    }

    void OnLoadMapElementFinished(MapElement obj, GridElement gridElement, PBMapGridLayer layer, bool needUnload, ChangeStatusFlag ChangeFlag, HashSet<int> loadResFlag = null)
    {
        MapResBase proxy = gridElement.GetProxy(layer.layer);

        Transform newParent = proxy == null ? content : proxy.transform;

        //资源加载成功
        gridElement.SetLoadedState(layer.layer, true);

        if (loadResFlag != null)
        {
            bool loaded = true;
            for (int i = 0; i < (int)EMapGridLayer.ML_Count; i++)
            {
                if (!gridElement.GetLoadedState((EMapGridLayer)i))
                {
                    loaded = false;
                }
            }
            if (loaded)
            {
                //整个格子层级资源全部加了出来，则此格子已完成加载
                loadResFlag.Remove(gridElement.elementID);
                int percent = Mathf.Min((int)(((float)(FirstTimeLoadResCount - FirstTimeLoadResFlag.Count) / FirstTimeLoadResCount) * 100), 100);
                if (FirstTimeLoadResCount > 0 && FirstTimeLoadResFlag.Count > 0)
                {
                    ClientEventManager.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Map_LoadProgress, false, 0f, new object[] { percent });
                }
            }
        }

        if (obj == null)
        {
            if (ChangeFlag != null)
            {
                ChangeFlag.CompleteChange(gridElement.elementID + ":" + (int)layer.layer);
            }
            return;
        }

        obj.gameObject.SetActive(true);

        if (needUnload)
        {
            UnLoadMapElement(gridElement, layer.layer, false, true);
        }

        //加载完成后判断加载的数据是否还需要，不需要则缓存起来
        //不需要加载的时候
        bool needLoaded = IsGridNeedLoaded(gridElement.elementID);
        if (!needLoaded)
        {
            MapResLoadManager.instance.UnLoadRes(layer.asset_path, obj, false);
            if (ChangeFlag != null)
            {
                ChangeFlag.CompleteChange(gridElement.elementID + ":" + (int)layer.layer);
            }
            return;
        }

        if (ChangeStatusCallBack != null)
        {
            ChangeStatusCallBack(obj);
        }

        if (proxy == null)
        {
            float z = MapUtility.CalculateZWithLayer(layer);
            Vector3 position = gridElement.pivot + new Vector3(layer.offset_x, layer.offset_y, layer.offset_z + z);
            obj.transform.position = position;
        }
        else
        {
            obj.transform.position = proxy.transform.position;
        }
        obj.transform.SetParent(newParent);

        MapElement element = obj;
        if (element != null)
        {
            element.gridData = gridElement;

            MapUtility.DeserializeMapGridLayer(element, layer, true);

            gridElement[layer.layer] = element;

            SpecialElement special = element.m_SpecialElement;
            if (special != null)
            {
                special.OnLoad();
            }

            if (proxy != null)
            {
                MapResBase mrb = proxy;
                if (mrb != null)
                {
                    if (mrb is BuildingBase)
                    {
                        (mrb as BuildingBase).element = element;
                    }
                    else if (mrb is WeedBase)
                    {
                        (mrb as WeedBase).element = element;
                    }
                    mrb.OnLoad();
                }
            }
        }

        if (ChangeFlag != null)
        {
            ChangeFlag.CompleteChange(gridElement.elementID + ":" + (int)layer.layer);
        }
    }

    /// <summary>
    /// gridElement 抽象出chunk
    /// </summary>
    /// <param name="gridElement"></param>
    /// <param name="layer"></param>
    private void LoadMapGridForProxy(GridElement gridElement, PBMapGridLayer layer)
    {
        if (gridElement == null || layer == null)
        {
            return;
        }

        float z = MapUtility.CalculateZWithLayer(layer);
        Vector3 position = gridElement.pivot + new Vector3(layer.offset_x, layer.offset_y, layer.offset_z + z);

        switch (layer.type)
        {
            case EMapGridLayerBindType.MBT_Normal:
            case EMapGridLayerBindType.MBT_TownHall:
            case EMapGridLayerBindType.MBT_Gate:
                if (layer.id != 0)
                {
                    GameObject buildingObj;
                    NormalBuilding building;
                    if (layer.type == EMapGridLayerBindType.MBT_TownHall)
                    {
                        buildingObj = ElementPool<TownHall>.instance.Get();
                        building = buildingObj.GetComponent<TownHall>();
                    }
                    else if (layer.type == EMapGridLayerBindType.MBT_Gate)
                    {
                        buildingObj = ElementPool<Gate>.instance.Get();
                        building = buildingObj.GetComponent<Gate>();
                    }
                    else
                    {
                        buildingObj = ElementPool<NormalBuilding>.instance.Get();
                        building = buildingObj.GetComponent<NormalBuilding>();
                    }

                    buildingObj.SetActive(true);
                    buildingObj.name = string.Format("BuildingProxy{0}", layer.id);
                    buildingObj.transform.SetParent(content);
                    buildingObj.transform.position = position;
                    building.groupIndex = layer.group_index;
                    building.GridLayer = layer;
                    building.interactionPoint = layer.interaction_point;
                    BuildingManager.instance.RegisterBuilding(layer.id, building);
                    gridElement.SetProxy(layer.layer, building);

                    gridElement.SetBindType(layer.layer, layer.type);
                }
                break;
            case EMapGridLayerBindType.MBT_Navgation:
                if (NavigationPointManager.GetInstance().GetNavPoint(layer.id) == null)
                {
                    GameObject nav = ElementPool<Navgation>.instance.Get();
                    nav.name = string.Format("NavgationProxy{0}", layer.id);
                    nav.transform.SetParent(content);
                    nav.transform.position = position;
                    nav.SetActive(false);
                    Navgation navigation = nav.GetComponent<Navgation>();
                    navigation.NavId = layer.id;
                    NavigationPointManager.GetInstance().Add(layer.id, nav.transform, gridElement);
                    gridElement.SetProxy(layer.layer, navigation);

                    gridElement.SetBindType(layer.layer, layer.type);
                }
                break;
            case EMapGridLayerBindType.MBT_Weed:
                break;
            case EMapGridLayerBindType.MBT_PublicTrigger:
                GameObject trigger = ElementPool<PublicTrigger>.instance.Get();
                trigger.name = string.Format("PublicTriggerProxy{0}", layer.id);
                trigger.transform.SetParent(content);
                trigger.transform.position = position;
                PublicTrigger publicTrigger = trigger.GetComponent<PublicTrigger>();
                publicTrigger.GridLayer = layer;
                trigger.SetActive(false);
                BuildingManager.instance.RegisterBuilding(layer.id, publicTrigger);
                gridElement.SetProxy(layer.layer, publicTrigger);
                gridElement.SetBindType(layer.layer, layer.type);

                publicTriggers.Add(trigger);
                break;
            case EMapGridLayerBindType.MBT_BluePrint:
                GameObject blueprint = ElementPool<BluePrint>.instance.Get();                
                blueprint.name = string.Format("BluePrintProxy{0}", layer.id);
                blueprint.transform.SetParent(content);
                blueprint.transform.position = position;
                BluePrint bluePrintComp = blueprint.GetComponent<BluePrint>();

                bluePrintComp.GridLayer = layer;
                blueprint.SetActive(false);
                BuildingManager.instance.RegisterBuilding(layer.id, bluePrintComp);
                gridElement.SetProxy(layer.layer, bluePrintComp);
                gridElement.SetBindType(layer.layer, layer.type);
                break;
        }
    }
    #endregion

    #region 内嵌类
    /// <summary>
    /// 把对象缓存和对象池概念合二为一
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ElementPool<T> where T : MonoBehaviour
    {
        protected static ElementPool<T> s_instance;
        protected Transform _tran;
        protected GameObject _obj;
        private List<GameObject> _lst = new List<GameObject>();
        protected Transform tran
        {
            get
            {
                if (_tran == null)
                {
                    _tran = _obj.transform;
                }
                return _tran;
            }
        }

        public static ElementPool<T> GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new ElementPool<T>();
                s_instance._obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(s_instance._obj);
                Transform tran = s_instance._obj.transform;
                tran.parent = null;
                tran.localPosition = Vector3.zero;
                tran.localEulerAngles = Vector3.zero;
                tran.localScale = Vector3.one;
            }
            return s_instance;
        }

        public static ElementPool<T> instance
        {
            get
            {
                return GetInstance();
            }
        }

        public GameObject Get()
        {
            GameObject obj;
            if (_lst.Count > 0)
            {
                obj = _lst[_lst.Count - 1];
                _lst.RemoveAt(_lst.Count - 1);
            }
            else
            {
                obj = new GameObject();
                obj.AddComponent<T>();
            }
            return obj;
        }

        public void Release(GameObject obj)
        {
            if (obj.GetComponent<T>() == null)
            {
                Destroy(obj);
                return;
            }
            obj.SetActive(false);
            obj.transform.SetParent(tran);
            _lst.Add(obj);
        }
    }
    #endregion
}
