/*
 * Holds the level and chip configuration for match-3. OnSingletonCreate reads levels_setup into a
 * level-index map and loads Match3Setting into Match3Config. It then reads chips_definition into
 * show-layer, collect-type and chip maps, attaching each chip's properties, layer and destroy
 * priority and remembering one definition per bonus type. The getters answer lookups from these
 * maps, returning null or 0 for an unknown id. LevelGoal reads chip and collect data from this
 * singleton.
 */
using System.Collections.Generic;
using SelbeRix.Common;
using UnityEngine;
using SelbeRix.Match3.Data;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    //关卡资源管理类
    public class LevelManager : MonoBehaviourSingleton<LevelManager>
    {
        PBChip _rainbowChipDef;//彩虹棋子配置信息
        PBChip _bombChipDef;//炸弹棋子配置信息
        PBChip _hRocketChipDef;//横向炸弹棋子配置信息
        PBChip _vRocketChipDef;//纵向炸弹棋子配置信息
        PBChip _kiteChipDef;//发卡棋子配置信息
        Dictionary<uint, PBChip> _chipDefs = new Dictionary<uint, PBChip>();//棋子chips_definition.xml所有棋子配置信息（key : 棋子ID   value : 棋子配置数据）
        Dictionary<uint, int> _showLayers = new Dictionary<uint, int>();//显示层级 show_layers.<PBShowLayer>（key : 棋子ID   value :  层级）
        Dictionary<uint, PBChipCollect> _collectTypes = new Dictionary<uint, PBChipCollect>();//吃棋子效果collects.<collect>（key : chip_id  value :  吃棋子效果信息）
        Dictionary<int, PBLevelSetup> _levels = new Dictionary<int, PBLevelSetup>();//关卡配置列表（key : 关卡idx   value : 关卡配置）

        public PBLevelSetting GetLevelFile(string levelFile)//获取关卡配置
        {
            return MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBLevelSetting>(levelFile);
        }

        /// <summary>
        /// 预加载下一关内容
        /// </summary>
		public void PreLoadNextLevel()
        {
            int currentLevelNo = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            // Looks up the player's current level number; only the load is wanted, and the
            // returned setting is not kept.
            PBLevelSetup levelSetup = LevelManager.GetInstance().GetLevelSetup(currentLevelNo);
            if (levelSetup != null)
            {
                GetLevelFile(levelSetup.level_file);
            }
        }

        public PBLevelSetup GetLevelSetup(int levelIdx)//获取初始关卡信息
        {
            if (_levels.TryGetValue(levelIdx, out PBLevelSetup setup))
                return setup;
            return null;
        }

        public PBChip GetChipData(uint chipId)//获取棋子chips_definition.xml配置
        {
            PBChip def = null;
            if (_chipDefs.TryGetValue(chipId, out def))
                return def;
            return null;
        }

        public PBChip GetChipByType(EChipType p_type)//通过棋子类型查找棋子配置数据
        {
            // Returns whichever chip of that type the enumeration reaches first, or null.
            foreach (var it in _chipDefs)
            {
                if (it.Value.chip_type == p_type)
                    return it.Value;
            }

            return null;
        }

        /// <summary>
        /// Exposes the live dictionary values, not a copy.
        /// </summary>
        public Dictionary<uint, PBChip>.ValueCollection AllChipData()//获取所有棋子配置chips_definition.xml
        {
            return _chipDefs.Values;
        }

        public PBChip GetChipData(EBonusType bonusType)//通过特效棋子类型查找棋子配置数据
        {
            // These fields hold the last chip of each bonus type listed in chips_definition; other
            // bonus types give null.
            switch (bonusType)
            {
                case EBonusType.Bonus_Rainbow:
                    return _rainbowChipDef;
                case EBonusType.Bonus_Bomb:
                    return _bombChipDef;
                case EBonusType.Bonus_HRocket:
                    return _hRocketChipDef;
                case EBonusType.Bonus_VRocket:
                    return _vRocketChipDef;
                case EBonusType.Bonus_Kite:
                    return _kiteChipDef;
            }
            return null;
        }

        public PBChipCollect GetCollectType(uint chipId)//获取收集类型
        {
            if (_collectTypes.TryGetValue(chipId, out PBChipCollect collectType))
                return collectType;
            return null;
        }

        public int GetLayer(uint chipId)//获取棋子的显示层级chips_definition.xml
        {
            int layer = 0;
            // Chips with no show_layers entry get layer 0.
            if (_showLayers.TryGetValue(chipId, out layer))
                return layer;
            return layer;
        }

        //关卡资源管理器初始化
        protected override void OnSingletonCreate()
        {
            PBLevelSetupList levelSetupList = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBLevelSetupList>("levels_setup");//levels_setup.xml
            if (levelSetupList != null)
            {
                for (int i = 0; i < levelSetupList.main_levels.Count; i++)
                {
                    // The first entry for an index wins; later duplicates are skipped silently.
                    if (!_levels.ContainsKey(levelSetupList.main_levels[i].idx))
                        _levels.Add(levelSetupList.main_levels[i].idx, levelSetupList.main_levels[i]);//key：关卡id，数据：关卡配置
                }
            }

            Match3SettingData settingData = Resources.Load<Match3SettingData>("Match3/Match3Setting");//Match3Setting.asset
            // Config initialization happens here, once, when the singleton is created.
            Match3Config.Init(settingData);

            PBChipDefinition chipDefinition = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBChipDefinition>("chips_definition");//chips_definition.xml
            // Show layers must be filled before the chip loop below, which copies them into each
            // chip through GetLayer.
            for (var i = 0; i < chipDefinition.show_layers.Count; i++)//遍历所有棋子层级配置
            {
                // Earlier entries rank higher. With 3 entries, index 0 gives layer 3 and value 3 +
                // 600 = 603, and index 2 gives 1 + 200 = 201.
                int layer = chipDefinition.show_layers.Count - i;//机制1：通过层级属性设置棋子表现上的上下。 机制2：通过渲染模式，设置棋子表现上的上下。  希望在同一个棋子层级下。 
                int value = layer + layer * 200;
                // A repeated chip id is logged and its first value kept.
                if (_showLayers.ContainsKey(chipDefinition.show_layers[i].chip_id))
                    DebugWrapper.GetInstance().LogErrorFormat("Chips layer repeated {0}", chipDefinition.show_layers[i].chip_id);
                else
                    _showLayers.Add(chipDefinition.show_layers[i].chip_id, value);
            }

            for (var i = 0; i < chipDefinition.collects.Count; i++)//遍历所有吃棋子表现
            {
                PBChipCollect collectType = chipDefinition.collects[i];
                // A repeated chip id here makes Dictionary.Add throw.
                _collectTypes.Add(collectType.chip_id, collectType);
            }

            if (chipDefinition != null)//chips_definition.xml
            {
                for (int i = 0; i < chipDefinition.chips.Count; i++)//遍历所有棋子信息
                {
                    uint chipId = chipDefinition.chips[i].chip_id;

                    // Only the first definition of a chip id is stored and enriched; a later
                    // duplicate is not.
                    if (!_chipDefs.ContainsKey(chipId))//是否已包含棋子
                    {

                        PBChip chipData = chipDefinition.chips[i];//棋子的配置表数据
                        _chipDefs.Add(chipId, chipData);//key：棋子ID   value :棋子配置表数据

                        for (int j = 0; j < chipDefinition.properties.Count; j++)//遍历所有棋子属性
                        {
                            // The first properties entry with this id is attached.
                            if (chipId == chipDefinition.properties[j].chip_id)
                            {
                                chipData.properties = chipDefinition.properties[j];//棋子属性数据
                                break;
                            }
                        }

                        chipData.show_layer = (uint)GetLayer(chipId);//显示层级
                        for (int j = 0; j < chipDefinition.destroy_prioritys.Count; j++)//遍历所有消除优先级
                        {
                            if (chipId == chipDefinition.destroy_prioritys[j].chip_id)
                            {
                                // Priority is the 1-based position in destroy_prioritys, so the
                                // first listed chip gets 1; unlisted chips keep whatever value the
                                // definition already had.
                                chipData.destroy_priority = (uint)(j + 1);
                                break;
                            }
                        }
                    }
                    //设置特效类型
                    switch (chipDefinition.chips[i].bonus_type)
                    {
                        case EBonusType.Bonus_Rainbow:
                            _rainbowChipDef = chipDefinition.chips[i];
                            break;
                        case EBonusType.Bonus_Bomb:
                            _bombChipDef = chipDefinition.chips[i];
                            break;
                        case EBonusType.Bonus_HRocket:
                            _hRocketChipDef = chipDefinition.chips[i];
                            break;
                        case EBonusType.Bonus_VRocket:
                            _vRocketChipDef = chipDefinition.chips[i];
                            break;
                        case EBonusType.Bonus_Kite:
                            _kiteChipDef = chipDefinition.chips[i];
                            break;
                    }
                }
            }
        }

        public void UnloadLevel()//关卡清理
        {
            // Listeners stop before the display is cleared.
            LevelController.Inst.Stop();
            Match3.Display.LevelDisplayController.Inst.Clear();
        }
    }
}
