/*
 * Component on each placed map sprite that records its layer, shape type, asset ID, group and
 * interaction point, along with its grid cell and renderer; Awake caches any SpecialElement on the
 * same GameObject.
 */
using UnityEngine;
using SelbeRix.Common;
using Object = UnityEngine.Object;
using SelbeRix.Config;

[System.Serializable]
public class MapElement : MonoBehaviour
{
    #region ValueRegion
    public EMapGridLayer layer;                     //层级标识

    public EMapGridLayerBindType type;              //shape类型：Tile块，矩形，三角形1，三角形2

    public int id;                                  //资源真实ID

    public int groupIndex;                          //组ID

    public int interactionPoint;                    //可交互点索引

    [HideInInspector]
    public int colSize;                             //列宽

    [HideInInspector]
    public int rowSize;                             //行宽

    public GridElement gridData;                    //网格数据

    public SpriteRenderer renderer;                 //渲染

    public string assetsPath;  //saveload的时候会用

    MapEditor mapEditor;

    public SpecialElement m_SpecialElement; 

    [HideInInspector]
    public string selectTag;                        //任务地编选中tag

    [HideInInspector]
    public bool canMove = true;                     //是否可以移动
    #endregion

    #region Function

    /// <summary>
    /// 设置显示层级
    /// </summary>
    /// <param name="index"></param>
    public void SetLayer(int index)
    {
        // Writes straight to the SpriteRenderer's sortingOrder, so higher values draw on top
        // within the same sorting layer.
        renderer.sortingOrder = (index);
    }

    /// <summary>
    /// 设置可交互点
    /// </summary>
    /// <param name="index"></param>
    public void SetInteractionPoint(int index)
    {
        interactionPoint = index;
    }

    void Awake()
    {
       // Stays null when the GameObject has no SpecialElement.
       m_SpecialElement= this.GetComponent<SpecialElement>();
    }


    #endregion
}
