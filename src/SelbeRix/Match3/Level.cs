/*
 * Builds one level's runtime pieces from its level setting and announces them. Setup creates drop
 * tables, goals, birth patterns, the birth-point dealer, camera, reshuffle, board, boosters, an
 * optional hero power and the score, in an order where later pieces take earlier ones, then raises
 * the level-setup event. The base constructor registers the instance with LevelController, so
 * Start runs when the controller starts its listeners; it raises the start event and pushes a
 * level-start client event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix.Match3
{
    public class Level : LevelListenerBindPBData<PBLevelSetting>
    {
        public Level(PBLevelSetting data) : base(data)
        {
        }

        public DropTableSet DropTables { get; private set; }
        public ChessBoard ChessBoard { get; private set; }
        public LevelGoal LevelGoal { get; private set; }
        public BirthPatternGroupTables BirthPatternGroupTables { get; private set; }
        public Cameraman Cameraman { get; private set; }
        public HeroPower HeroPower { get; private set; }
        public BirthPointSetting birthPointSetting { get; private set; }
        public Reshuffle Reshuffle { get; private set; }
        public Score Score { get; private set; }
        public Boosters Boosters { get; private set; }
        public uint SwapTipId { get; private set; }

        public override void Setup()
        {
            this.DropTables = new DropTableSet();
            this.DropTables.SetupDropTables(Data.drop_table);

            LevelGoal = new LevelGoal(Data.level_goal, Match3Config.OpenScore);

            this.BirthPatternGroupTables = new BirthPatternGroupTables();
            this.BirthPatternGroupTables.Setup(Data.pattern_group);

            //发牌器
            this.birthPointSetting = new BirthPointSetting();
            // The draw looks up LevelController.Inst.Random at call time, so the dealer uses the
            // level's seeded generator, which must exist before the first draw.
            this.birthPointSetting.Init(Data.drop_table, Data.pattern_group, (uint maxRange) =>
            {
                return SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(maxRange);
            });

            this.Cameraman = new Cameraman(Data.cameras, Data.chess_board, Match3Config.cameraClipOffset, Cameraman.Anchor.LeftBottom);

            this.Reshuffle = new Reshuffle();
            this.Reshuffle.Init((uint maxRange) =>
            {
                return SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(maxRange);
            }, true);

            // The board takes the birth-point dealer, so it must be built after it; Boosters in
            // turn takes the finished board.
            this.ChessBoard = new ChessBoard(Data.chess_board, this.birthPointSetting);
            this.ChessBoard.Setup();

            List<PBBoostersProduct> boostersProducts = Match3PlayData.GetInstance().BoostersProducts;
            this.Boosters = new Boosters(boostersProducts, this.ChessBoard);
            // HeroPower stays null unless some hero is flagged best; the first such hero wins.
            if (Data.hero != null && Data.hero.heroes.Count > 0)
            {
                for (int i = 0; i < Data.hero.heroes.Count; i++)
                {
                    if (Data.hero.heroes[i].best)
                    {
                        this.HeroPower = new HeroPower(Data.hero.heroes[i]);
                        break;
                    }
                }
            }

            Score = new Score();
            Score.Init();

            // Raised last so handlers see a fully built level.
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseLevelSetup(this);
        }

        public override void Start()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseLevelStart(this);
            // Only index 0 is filled, with the level id; the other two slots stay null.
            object[] eventArgs = new object[3];
            eventArgs[0] = Data.level_id;
            ClientEventManager.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Match3_LevelStart, true, 0, eventArgs);
        }

        public override void Stop()
        {
        }

    }
}
