/*
 * Loads chip definitions, editor settings and hero settings from the game config, and serves the
 * level editor chip lookups, prefabs, sprites and icons. Init must run first. It links each chip
 * to its properties entry and builds chip_data_Editor, one GameInstance per grade resource of
 * every chip, which the resource and sprite getters read. The other lookups scan the config lists
 * in order and return the first match, or null, -1 or false when nothing matches. GetGameObject,
 * GetPortalGameObjectRes and the icon getters hand out Instantiate clones.
 */
using System.Collections.Generic;
using SelbeRix.Config;
using SelbeRix.Common;
using System.Linq;

namespace SelbeRix.Match3.Editor
{
    public class EditorChipResourceMgr : SingletonBase<EditorChipResourceMgr>
    {
        public PBChipDefinition m_chipdefinition;

        public PBEditorConfig m_chip_editordefin;

        public PBHeroPowerConfig m_hero_define;

        /// <summary>
        /// Maps each defined chip to its loaded grade resources, where the list index is the grade.
        /// </summary>
        public Dictionary<PBChip, List<GameInstance>> chip_data_Editor;

        public void Init()
        {
            chip_data_Editor = new Dictionary<PBChip, List<GameInstance>>();
            chip_data_Editor.Clear();
            m_chipdefinition = GameConfigManager.instance.GetXmlByName<PBChipDefinition>("chips_definition");
            m_chip_editordefin = GameConfigManager.instance.GetXmlByName<PBEditorConfig>("editor_config");
            m_hero_define = GameConfigManager.instance.GetXmlByName<PBHeroPowerConfig>("hero_config");
            // Attaches each properties entry to every chip that shares its chip id.
            for (int i = 0; i < m_chipdefinition.properties.Count; i++)
            {
                foreach (PBChip def_chip in m_chipdefinition.chips)
                {
                    // If several properties entries share a chip id, the last one in the list
                    // wins.
                    if (def_chip.chip_id == m_chipdefinition.properties[i].chip_id)
                    {
                        def_chip.properties = m_chipdefinition.properties[i];
                    }
                }
            }
            foreach (PBChip chip in m_chipdefinition.chips)
            {
                List<GameInstance> obj = new List<GameInstance>();
                foreach (var item in chip.grade_resource)
                {
                    // Each grade resource is loaded as a GameInstance on the ChessBoard layer. The
                    // list keeps grade_resource order, so index n is grade n.
                    GameInstance ins = GameInstanceManager.GetInstance().GetGameInstance(item, GameInstance.EType.Other, UnityEngine.LayerMask.NameToLayer("ChessBoard"),null , true);
                    obj.Add(ins);
                }
                chip_data_Editor.Add(chip, obj);
            }
        }
        /// <summary>
        /// 根据ID获取棋子资源
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<UnityEngine.GameObject> GetChipResource(int id)
        {
            // Collects the first object of each grade for the first key whose chip id matches.
            // Returns null, not an empty list, when no chip has that id.
            List<UnityEngine.GameObject> list = new List<UnityEngine.GameObject>();
            foreach (var Kpv in chip_data_Editor)
            {
                if (Kpv.Key.chip_id == id)
                {
                    List<GameInstance> chips = chip_data_Editor[Kpv.Key];
                    for (int i = 0; i < chips.Count; i++)
                    {
                        list.Add(chips[i].FirstObject);
                    }
                    return list;
                }
            }
            return null;
        }
        public List<UnityEngine.GameObject> GetChipResource(PBChip chip)
        {
            // Works like the id overload but matches the exact PBChip object.
            List<UnityEngine.GameObject> list = new List<UnityEngine.GameObject>();
            foreach (var Kpv in chip_data_Editor)
            {
                if (Kpv.Key == chip)
                {
                    List<GameInstance> chips = chip_data_Editor[Kpv.Key];
                    for (int i = 0; i < chips.Count; i++)
                    {
                        list.Add(chips[i].FirstObject);
                    }
                    return list;
                }
            }
            return null;
        }
        public UnityEngine.GameObject GetGameObject(PBChip chip, int block_grade = 0)
        {
            UnityEngine.GameObject obj;
            foreach (var Kpv in chip_data_Editor)
            {
                if (Kpv.Key == chip)
                {
                    // Out-of-range grades fall back to grade 0. For example, a chip with 3 grades
                    // asked for grade 5 or -1 gets grade 0.
                    if (block_grade >= chip_data_Editor[Kpv.Key].Count || block_grade < 0)
                    {
                        block_grade = 0;
                    }
                    UnityEngine.GameObject resObj = chip_data_Editor[Kpv.Key][block_grade].FirstObject;
                    if (resObj == null)
                    {
                        DebugWrapper.GetInstance().LogErrorFormat("{0} missing prefab!",chip.chip_id);
                    }
                    // Returns a new clone, which the caller owns.
                    obj = UnityEngine.Object.Instantiate(resObj);
                    return obj;
                }
            }
            return null;
        }
        public PBChipProperties GetChipPropertiesById(uint p_chip_id)
        {
            // Returns the first properties entry with this id, from the same list Init links to
            // the chips.
            foreach (var item in m_chipdefinition.properties)
            {
                if (item.chip_id == p_chip_id)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取block棋子，将棋子id作为集合返回
        /// </summary>
        /// <returns></returns>
        public List<uint> GetBlockChipIds()
        {
            List<uint> list = new List<uint>();
            // Each id appears once, even if several block_move entries share it.
            foreach (var item in m_chipdefinition.properties)
            {
                if (item.block_move == true)
                {
                    if (!list.Contains(item.chip_id))
                    {
                        list.Add(item.chip_id);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 根据数据类型获取所有数据ID
        /// </summary>
        public uint[] GetChipIdByType(EChipType type)
        {
            List<uint> list = new List<uint>();
            foreach (var Kpv in chip_data_Editor)
            {
                if (Kpv.Key.chip_type == type)
                {
                    list.Add(Kpv.Key.chip_id);
                }
            }
            // Returns null, not an empty array, when no chip has this type.
            if (list.Count > 0)
            {
                return list.ToArray();
            }
            return null;
        }
        /// <summary>
        /// 根据类型获取块棋子的sprite
        /// </summary>
        public UnityEngine.Sprite[] GetSpritesRes(EChipType type)
        {
            List<UnityEngine.Sprite> grade_data = new List<UnityEngine.Sprite>();
            grade_data.Clear();
            PBChip pBChip = null;
            // Only the first chip of this type is used.
            foreach (var Kpv in chip_data_Editor)
            {
                if (Kpv.Key.chip_type == type)
                {
                    pBChip = Kpv.Key;
                    break;
                }
            }
            if (pBChip != null && pBChip.grade_resource.Count > 0)
            {
                foreach (var item in chip_data_Editor[pBChip])
                {
                    //获取SpriteRenderer组件获取sprite对象
                    UnityEngine.Sprite sprite_1 = item.FirstObject.GetComponent<UnityEngine.SpriteRenderer>().sprite;
                    // Null sprites are skipped here, so the array can be shorter than the grade
                    // count. The PBChip overload keeps them.
                    if (sprite_1 != null)
                    {
                        grade_data.Add(sprite_1);
                    }
                }
                return grade_data.ToArray();
            }
            return null;
        }
        public UnityEngine.Sprite[] GetSpritesRes(PBChip p_chip)
        {
            List<GameInstance> go = new List<GameInstance>();
            go.Clear();
            // TryGetValue replaces the list created above, and a chip with no entry gives null.
            if (chip_data_Editor.TryGetValue(p_chip, out go))
            {
                List<UnityEngine.Sprite> list = new List<UnityEngine.Sprite>();
                foreach (var item in go)
                {
                    //获取SpriteRenderer组件获取sprite对象
                    UnityEngine.Sprite sprite_1 = item.FirstObject.GetComponent<UnityEngine.SpriteRenderer>().sprite;
                    list.Add(sprite_1);
                }
                return list.ToArray();
            }
            return null;
        }
        /// <summary>
        /// 根据传送门类型获取传送门对象
        /// </summary>
        public UnityEngine.GameObject GetPortalGameObjectRes(EPortalType type)
        {
            UnityEngine.GameObject obj = null;
            PBChip pBChip = null;
            foreach (var Kpv in chip_data_Editor)
            {
                if (Kpv.Key.chip_type == EChipType.CT_Portal)
                {
                    // The portal entrance uses grade 0 of the first portal chip, and the exit uses
                    // grade 1.
                    if (type == EPortalType.In)
                    {
                        obj = chip_data_Editor[Kpv.Key][0].FirstObject;
                        pBChip = Kpv.Key;
                        break;
                    }
                    else if (type == EPortalType.Out)
                    {
                        obj = chip_data_Editor[Kpv.Key][1].FirstObject;
                        pBChip = Kpv.Key;
                        break;
                    }
                }
            }
            UnityEngine.GameObject n_obj = UnityEngine.Object.Instantiate(obj);
            UnityEngine.SpriteRenderer sprite = n_obj.GetComponent<UnityEngine.SpriteRenderer>();
            if (sprite != null)
            {
                // The sorting order comes from the editor config's show_layer for the portal chip.
                sprite.sortingOrder = SingletonBase<EditorChipResourceMgr>.GetInstance().GetOrderLayer(pBChip.chip_id);
            }
            return n_obj;
        }
        /// <summary>
        ///  根据出生点类型获取棋子
        /// </summary>
        public PBChip GetBrithPointChipByType(EChipType type)
        {
            // Only the two birth-point types are searched, and any other type gives null.
            if (type == EChipType.CT_BirthPointWeight || type == EChipType.CT_BirthPointLoop)
            {
                foreach (var Kpv in chip_data_Editor)
                {
                    if (Kpv.Key.chip_type == type)
                    {
                        return Kpv.Key;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 根据ID获取图层
        /// </summary>
        public int GetLayerByID(uint p_id)
        {
            foreach (var Kpv in EditorChipResourceMgr.GetInstance().m_chipdefinition.chips)
            {
                if (Kpv.chip_id == p_id)
                {
                    // The chip's group_index is returned as its layer, and -1 means no such chip.
                    return (int)Kpv.group_index;
                }
            }
            return -1;
        }
        /// <summary>
        /// 根据ID获取棋子定义
        /// </summary>
        public PBChip GetChipByID(uint p_id)
        {
            foreach (var Kpv in EditorChipResourceMgr.GetInstance().m_chipdefinition.chips)
            {
                if (Kpv.chip_id == p_id)
                {
                    return Kpv;
                }
            }
            return null;
        }
        /// <summary>
        /// 根据种类获取棋子定义
        /// </summary>
        public PBChip GetChipByType(EChipType p_type)
        {
            foreach (var Kpv in EditorChipResourceMgr.GetInstance().m_chipdefinition.chips)
            {
                if (Kpv.chip_type == p_type)
                {
                    return Kpv;
                }
            }
            return null;
        }
        /// <summary>
        /// 根据ID获取菜单图标
        /// </summary>
        public UnityEngine.Sprite GetEditorChipMenuIcon(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {

                    // Loads Resources/icon/<icon name> and logs an error when it is missing.
                    UnityEngine.Sprite sp = UnityEngine.Resources.Load<UnityEngine.Sprite>(string.Format("{0}/{1}", "icon", item.icon));
                    if (sp == null)
                    {
                        DebugWrapper.GetInstance().LogErrorFormat("{0} missing!",item.icon);
                    }
                    UnityEngine.Sprite sprite = UnityEngine.Object.Instantiate(sp);
                    return sprite;
                }
            }
            return null;
        }
        public UnityEngine.Sprite GetEditorChipMenuIcon(string name)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                // Returns on the first pass, so the editor chip list only decides whether anything
                // loads: an empty list gives null, and otherwise icon/<name> is cloned.
                UnityEngine.Sprite sprite = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.Sprite>(string.Format("{0}/{1}", "icon", name)));
                return sprite;
            }
            return null;
        }
        public UnityEngine.Sprite GetEditorChipMenuIcon(EChipType type)
        {
            // Maps the type to its first chip, then finds that chip's editor entry by id.
            PBChip pBChip = GetChipByType(type);
            foreach (var item in m_chip_editordefin.chips)
            {
                if (pBChip.chip_id == item.chip_id)
                {
                    UnityEngine.Sprite sprite = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.Sprite>(string.Format("{0}/{1}", "icon", item.icon)));
                    return sprite;
                }
            }
            return null;

        }
        /// <summary>
        /// 根据ID获取鼠标悬浮的提示
        /// </summary>
        public string GetEditorTipName(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {
                    // Returns the hover tip text from the editor config, or null for an unknown
                    // id.
                    return item.tip_info;
                }
            }
            return null;
        }
        /// <summary>
        /// 根据ID获取设置信息UI
        /// </summary>
        public string GetEditorMenuUI(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {
                    // Returns the name of the settings UI for this chip, or null for an unknown
                    // id.
                    return item.sub_ui;
                }
            }
            return null;
        }
        /// <summary>
        /// 根据ID获取图层显示层次
        /// </summary>
        public int GetOrderLayer(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {
                    // show_layer is the sprite sorting order, as used by GetPortalGameObjectRes.
                    return item.show_layer;
                }
            }
            return -1;
        }
        /// <summary>
        /// 根据ID获取是否可以生成
        /// </summary>
        public bool IsBirthable(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {
                    // Unknown ids count as not birthable.
                    return item.birthable;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据ID获取是否能设置为目标
        /// </summary>
        /// <param name="chip_id"></param>
        /// <returns></returns>
        public bool IsTargetable(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {
                    // Unknown ids count as not targetable.
                    return item.targetable;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据ID获取是否自动生成目标
        /// </summary>
        /// <param name="chip_id"></param>
        /// <returns></returns>
        public bool IsAutoTarget(uint chip_id)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (chip_id == item.chip_id)
                {
                    // Reads the config's target flag, which is separate from targetable.
                    return item.target;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据英雄获取英雄图标
        /// </summary>
        public UnityEngine.Sprite GetEditorHeroIcon(PBHero p_hero)
        {
            foreach (var item in m_hero_define.heroes)
            {
                if (item.hero_id == p_hero.hero_id)
                {
                    // Matches by hero id and clones Resources/icon/<hero_icon>.
                    UnityEngine.Sprite sprite = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.Sprite>(string.Format("{0}/{1}", "icon", item.hero_icon)));
                    return sprite;
                }
            }
            return null;
        }
        /// <summary>
        /// 检测当前选中棋子是否可以复制
        /// </summary>
        /// <returns></returns>
        public bool IsCopyable(uint chipID)
        {
            foreach (var item in m_chip_editordefin.chips)
            {
                if (item.chip_id == chipID)
                {
                    // Unknown ids count as not copyable.
                    return item.copyable;
                }
            }
            return false;
        }
    }
}

public class LevelCollection
{
    int chip_id;
    int number;
}
public class LevelSeedInfo
{
    int seed;
    string seed_name;
}
