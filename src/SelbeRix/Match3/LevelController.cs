/*
 * Drives one match-3 level. Setup records which pre-level boosters were used and the start time,
 * picks up any replay, and seeds the level random. It starts replay writing when not replaying,
 * then builds and sets up the Level and the swap-tip and kite-target rules from config. Objects
 * derived from the listener base classes register themselves through Add, and Start, Pause, Resume
 * and Stop fan out to every registered listener. Level's draw callbacks read Random and
 * LevelRandom reads ReplayData, so the order of steps inside Setup matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix.Match3
{
    public class LevelController : SingletonDestroyOnLoad<LevelController>
    {
        public LevelRandom Random { get; private set; }
        public PBMatch3Replay ReplayData { get; set; } //回放数据管理器

        public Level Level { get { return _level; } }
        public SwapTips SwapTips { get { return _swapTips; } }
        public KiteTargetRule KiteTargetRule { get; private set; } //礼物表现目标规则

        public int EndingAwardGold = 0;
        public bool IsSkipEnding = false;

        public int FinishLeftSteps = 0; //三消通过时统计还有多少个步数

        public int AddSteps = 0; //关卡添加的步数

        public int AwardStars = 0;

        public bool IsActived = false;

        public bool IsPassed = false; //通关成功

        //道具使用埋点
        // key ：当前道具ID  value ：使用次数
        public Dictionary<string, int> FrontBoosters = new Dictionary<string, int>();//关卡外道具（C#）
        public Dictionary<string, int> LevelBoosters = new Dictionary<string, int>(); //关卡内手动使用道具（C#）
        public Dictionary<string, int> AddBoosters = new Dictionary<string, int>();//关卡内自动添加得道具（Lua）

        public float StartLevelTime; //记录关卡开始时间
        public float EndLevelTime; //记录关卡结束时间

        HashSet<ILevelListener> _listeners = new HashSet<ILevelListener>();

        public void Setup()
        {
            // 获取关卡外道具使用情况
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                bool[] usedPreProps = Match3PlayData.GetInstance().UseBoosters;
                if (usedPreProps != null)
                {
                    // UseBoosters must hold at least three entries; slots 0, 1 and 2 map to
                    // booster ids "11", "12" and "13", each recorded once.
                    if (usedPreProps[0])
                    {
                        FrontBoosters.Add("11", 1);
                    }
                    if (usedPreProps[1])
                    {
                        FrontBoosters.Add("12", 1);
                    }
                    if (usedPreProps[2])
                    {
                        FrontBoosters.Add("13", 1);
                    }
                }
            }

            StartLevelTime = Time.realtimeSinceStartup;

            EndLevelTime = Time.realtimeSinceStartup;

            // Must be set before LevelRandom.Setup, which reads LevelController.Inst.ReplayData to
            // decide whether to reuse the recorded seed.
            ReplayData = Match3PlayData.GetInstance().ReplayData;
            new ReplayExecute().Start(ReplayData);

            PBLevelSetting levelData = Match3PlayData.GetInstance().Data;
            this.Random = new LevelRandom(levelData.seed_info);
            this.Random.Setup();
            // An editor level is named by its path under LevelData, a town level by its id (the game's level file); a path
            // kept from an earlier test-play is not the town's.
            bool editor = Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor;
            // Recording starts only for a live game; when a replay is loaded nothing new is
            // written. Replace strips the data-path prefix, so DataPath + "/LevelData/world1/l3"
            // becomes "world1/l3".
            if (ReplayData == null)
                ReplayWriter.Inst.Begin(((editor ? Match3PlayData.GetInstance().LevelFullPath : null) ?? levelData.level_id).Replace(AssetPathDefine.DataPath + "/LevelData/", ""), levelData.level_id, levelData.level_name, this.Random.Seed);

            // The Level constructor registers it as a listener of this controller, and its Setup
            // draws from this.Random, so both must come after the random is ready.
            this._level = new Level(levelData);
            this._level.Setup();
            this._swapTips = new SwapTips(MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBSwapTips>("swap_tips"), levelData.level_id);
            this.KiteTargetRule = new KiteTargetRule(MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBKiteTargetRule>("kite_target_rule"));

            this.background = levelData.background.ToArray();
        }

        public void Add(ILevelListener listener)
        {
            // Duplicates are ignored, as the HashSet would ignore them anyway.
            if (!this._listeners.Contains(listener))
                this._listeners.Add(listener);
        }

        public void Remove(ILevelListener listener)
        {
            if (this._listeners.Contains(listener))
                this._listeners.Remove(listener);
        }

        public void Start()
        {
            // A listener that adds or removes listeners inside these callbacks changes the HashSet
            // while it is being enumerated, which throws; no call order between listeners is
            // defined.
            foreach (var listener in this._listeners)
                listener.Start();
        }

        public void Pause()
        {
            foreach (var listener in this._listeners)
                listener.Pause();
        }

        public void Resume()
        {
            foreach (var listener in this._listeners)
                listener.Resume();
        }

        public void Stop()
        {
            foreach (var listener in this._listeners)
                listener.Stop();
        }

        public string[] background;

        private Level _level;
        private SwapTips _swapTips;

    }
}
