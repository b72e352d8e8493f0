/*
 * Holds the current match-3 session in a singleton: the level settings and their file path,
 * whether play runs in the editor or the game, booster choices and products, replay data, and a
 * list of front boosters without duplicates. Match3Game reads GameState while loading.
 */
using LinqTools;
using SelbeRix.Config;
using SelbeRix.Match3;
using SelbeRix.Match3.Display;
using SelbeRix.Match3.Editor;
using SelbeRix.Match3.UI;
using System.Collections.Generic;
using PBConfig = SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class Match3PlayData : SingletonBase<Match3PlayData>
    {
        public int CurLevelIndex = 0;
        private PBConfig.PBLevelSetting _pbLevel;
        private string _levelFullPath;
        public bool[] UseBoosters;
        public List<PBConfig.PBBoostersProduct> BoostersProducts = new List<PBConfig.PBBoostersProduct>();

        //战斗回放数据
        public PBConfig.PBMatch3Replay ReplayData;
        public enum PlayState
        {
            /// <summary>
            /// Numbering starts at 1, so E_Game is 2 and the default value 0 is neither state.
            /// </summary>
            E_Editor=1,
            E_Game
        }
        private PlayState m_gamestate = PlayState.E_Game;

        public PlayState GameState { get => m_gamestate; set => m_gamestate = value; }

        public PBConfig.PBLevelSetting Data
        {
            get
            {
                return _pbLevel;
            }
        }

        public string LevelFullPath
        {
            get
            {
                return _levelFullPath;
            }
        }

        /// <summary>
        /// Leaves LevelFullPath as it was, so a path from an earlier call stays paired with the new
        /// data.
        /// </summary>
        public void SetLevelData(PBConfig.PBLevelSetting p_ldata)
        {
            this._pbLevel = p_ldata;
        }

        public void SetLevelData(string levelFullPath, PBConfig.PBLevelSetting p_ldata)
        {
            this._levelFullPath = levelFullPath;
            this._pbLevel = p_ldata;
        }



        /// <summary>
        /// Resets only the editor's current level and the front boosters. The level data, path,
        /// UseBoosters, BoostersProducts and ReplayData are kept.
        /// </summary>
        public void ClearData()
        {
            EditorLevelDataMgr.GetInstance().CurrentLevel = new LevelData();
            _useFrontBoosters.Clear();
        }


        List<eBoosterType> _useFrontBoosters = new List<eBoosterType>();
        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers alter this state directly.
        /// </summary>
        public List<eBoosterType> GetUseFrontBoosters()
        {
            return _useFrontBoosters;
        }

        public void AddUseFrontBooster(eBoosterType booster)
        {
            if (!_useFrontBoosters.Contains(booster))
            {
                _useFrontBoosters.Add(booster);
            }
        }

        public void RemoveUseFrontBooster(eBoosterType booster)
        {
            _useFrontBoosters.Remove(booster);
        }

        public void ClearUseFrontBoosters()
        {
            _useFrontBoosters.Clear();
        }



    }
}
