/*
 * Holds the serializable map data and the editor component that owns it. GridElementData stores
 * one saved MapElementData per grid layer and reaches them through an integer indexer keyed by
 * EMapGridLayer values. MapDataWithQuest keeps quest IDs, their areas and the ID prefixes in lists
 * that must stay in step. MapDistrict and DistrictInDistrict group grid indices into nested
 * districts. MapEditor carries the grid size, the tile geometry and the quest, district and road
 * currently being edited.
 */
using ICSharpCode.SharpZipLib.Zip;
using PopStar.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using mHoliday;
using UnityEngine.Serialization;
using SelbeRix.Common;
using Object = UnityEngine.Object;
using SelbeRix.Config;

#region MapData

[Serializable]
public class GridElementData
{
    public int index;
    public bool available;
    public int interactionPoint;

    public MapElementData firstTileData;
    public MapElementData secondTileData;
    public MapElementData thirdTileData;
    public MapElementData fourthTileData;
    public MapElementData buildingData;
    public MapElementData firstDecorateData;
    public MapElementData secondDecorateData;

    public GridElementData(bool avail)
    {
        available = avail;
    }

    public GridElementData()
    {
    }

    /// <summary>
    /// Maps an EMapGridLayer value, cast to int, onto the matching field. An index outside the
    /// seven layers reads as null, and a write to it is dropped, so probing an unknown layer
    /// neither throws nor changes state.
    /// </summary>
    public MapElementData this[int index]
    {
        get
        {
            switch (index)
            {
                case (int)EMapGridLayer.ML_FirstTile:
                    return firstTileData;
                case (int)EMapGridLayer.ML_SecondTile:
                    return secondTileData;
                case (int)EMapGridLayer.ML_ThirdTile:
                    return thirdTileData;
                case (int)EMapGridLayer.ML_FourthTile:
                    return fourthTileData;
                case (int)EMapGridLayer.ML_Building:
                    return buildingData;
                case (int)EMapGridLayer.ML_FirstDecorate:
                    return firstDecorateData;
                case (int)EMapGridLayer.ML_SecondDecorate:
                    return secondDecorateData;
                default:
                    return null;
            }
        }
        set
        {
            switch (index)
            {
                case (int)EMapGridLayer.ML_FirstTile:
                    firstTileData = value;
                    break;
                case (int)EMapGridLayer.ML_SecondTile:
                    secondTileData = value;
                    break;
                case (int)EMapGridLayer.ML_ThirdTile:
                    thirdTileData = value;
                    break;
                case (int)EMapGridLayer.ML_FourthTile:
                    fourthTileData = value;
                    break;
                case (int)EMapGridLayer.ML_Building:
                    buildingData = value;
                    break;
                case (int)EMapGridLayer.ML_FirstDecorate:
                    firstDecorateData = value;
                    break;
                case (int)EMapGridLayer.ML_SecondDecorate:
                    secondDecorateData = value;
                    break;
                default:
                    break;
            }
        }
    }

}

/// <summary>
/// Saved form of one placed element: the asset to load, the layer and bind type it occupies, and
/// its offset, sorting order, group and interaction point.
/// </summary>
[Serializable]
public class MapElementData
{
    public int id;
    public string assetsPath;
    public EMapGridLayer layer;
    public EMapGridLayerBindType type;
    public float offset_x;
    public float offset_y;
    public float offset_z;
    public int sortingLayer;
    public int groupIndex;
    public int interactionPoint;
}

/// <summary>
/// WithQuest 数据
/// </summary>
[Serializable]
public class MapDataWithQuest
{
    /// <summary>
    /// Distinct quest ID prefixes, each the text before the first underscore of some ID; for
    /// example "12_3" contributes "12".
    /// </summary>
    public List<string> questIDTag;

    /// <summary>
    /// Index-aligned with questAreaList: the area for questIDList[i] is questAreaList[i], so both
    /// lists are always added to and removed from together.
    /// </summary>
    public List<string> questIDList;

    public List<QuestMapArea> questAreaList;

    public MapDataWithQuest()
    {
        RecreateMapArea();
    }

    /// <summary>
    /// Replaces all three lists with empty ones, discarding every area; the constructor runs it so
    /// the lists start non-null.
    /// </summary>
    public void RecreateMapArea()
    {
        questIDTag = new List<string>();

        questIDList = new List<string>();

        questAreaList = new List<QuestMapArea>();
    }

    public void AddNewQuestArea(string questID)
    {
        // A quest ID already present is ignored, so each ID has one area.
        if (questIDList.Contains(questID))
        {
            return;
        }

        QuestMapArea data = new QuestMapArea(questID);
        data.AddQuestStep();

        string tag = questID.Split('_')[0];

        if (!questIDTag.Contains(tag))
        {
            questIDTag.Add(tag);
        }

        questIDList.Add(questID);
        questAreaList.Add(data);

        // 清除没有任务的任务区
        for (int i = 0; i < questIDTag.Count; i++)
        {
            var tagIndex = questIDTag[i];

            // A tag survives while any ID starts with it. RemoveQuestArea leaves questIDTag alone,
            // so tags whose IDs were all removed are pruned here on the next add. StartsWith is a
            // prefix test, so tag "1" is also kept by "12_3".
            var count = questIDList.Find(a => a.StartsWith(tagIndex));
            if(count == null)
            {
                questIDTag.RemoveAt(i);
                // Step back after RemoveAt so the element shifted into slot i is not skipped.
                i--;
            }
        }
    }

    public bool ContainsKey(string key)
    {
        // Find returns null when nothing matches; IsNullOrEmpty also makes a stored empty ID count
        // as absent.
        return !string.IsNullOrEmpty(questIDList.Find(a => a == key));
    }

    public void RemoveQuestArea(string questID)
    {
        // Removes from both lists at the same index to keep them aligned; questIDTag is left as
        // is.
        int index = questIDList.IndexOf(questID);
        questIDList.RemoveAt(index);
        questAreaList.RemoveAt(index);
    }

    public int Count
    {
        get { return questAreaList.Count; }
    }
}

[Serializable]
public class MapDistrictManifest
{
    public List<MapDistrict> districts = new List<MapDistrict>();
}

[Serializable]
public class MapDistrict
{
    public int districtId;
    public string districtName;
    public int roadWithDistrict;
    public int roadWithMap;
    public List<int> gridIndex = new List<int>();
    public List<DistrictInDistrict> districts = new List<DistrictInDistrict>();

    public MapDistrict(int id)
    {
        districtId = id;
    }
}

[Serializable]
public class DistrictInDistrict
{
    public int districtId;
    public string districeName;
    public List<int> gridIndex = new List<int>();
    
}


#endregion

public class MapEditor : MonoBehaviour
{
    public enum EditorMode
    {
        Quest = 1,
        Resident = 2,
        Road = 3,
    }

    #region ValueRegion

    [HideInInspector]
    public int col;
    [HideInInspector]
    public int row;

    [HideInInspector]
    public float diagonal;

    public EditorMode mode;

    public Dictionary<int, GridElement> test;

    [HideInInspector]
    public GridContainer gridContainer;

    [HideInInspector]
    public MapDataWithQuest mapDataWithQuest;

    [HideInInspector]
    public MapDistrictManifest districtManifest;

    [HideInInspector]
    public RoadManifest roadManifest;

    [HideInInspector]
    public List<int> navPointIndexs;

    /// <summary>
    /// Editing cursors for the selected quest area, step, district and road; NonSerialized keeps
    /// them out of Unity's saved state.
    /// </summary>
    [NonSerialized]
    public QuestMapArea currentQuestArea;
    [NonSerialized]
    public QuestMapStep currentQuestStep;
    [NonSerialized]
    public MapDistrict currentMapDistrict;
    [NonSerialized]
    public MapRoad currentMapRoad;


    static int angle = 30;
    /// <summary>
    /// atan(sin 30°) = atan(0.5) ≈ 0.4636 rad, about 26.57°.
    /// </summary>
    static public float tileRad
    {
        get { return Mathf.Atan(Mathf.Sin(angle * Mathf.Deg2Rad)); }
    }

    public float side
    {
        // Divides by cos(tileRad) ≈ 0.8944, so a diagonal of 1 gives a side of about 1.118.
        get { return diagonal / Mathf.Cos(MapEditor.tileRad); }
    }
    #endregion

    public static int AdjustLayerNum = 100;

    #region QuestAreaEditor

    [HideInInspector]
    public int availableMode;

    [HideInInspector]
    public bool showAvailable;

    [HideInInspector]
    public bool showType = false;

    [HideInInspector]
    public int showTypeIndex = 0;

    [HideInInspector]
    public bool SelectGridForQuestArea;

    public object DirectionInfo { get; private set; }

    #endregion


    /// <summary>
    /// Static, so one selection is shared by every MapEditor instance.
    /// </summary>
    public static GameObject CurrentSelectObj;

    void Start()
    {
      
    }
}
