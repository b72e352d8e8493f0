/*
 * Defines the records for analytics events. BIBaseInfo carries the fields every event shares:
 * server, device, network, client versions, event time and a reserved flag. Each event kind adds a
 * payload class held in a field named staData. Each Info subclass creates its payload when it is
 * constructed and writes the name of an eBIEventType member into Event, so a record knows its own
 * kind without the caller setting it.
 */
using System;

namespace SelbeRix.BI
{
    //全量数据
    [Serializable]
    public class BIBaseInfo
    {
        // SvrID / Platform
        public string GameSvrId;
        public Int64 InstallTime;
        public string Vopenid;

        public string Network;
        public string RegChannel;
        public string DeviceId;
        public string SystemHardware;
        public string SystemSoftware;
        public Int64 DtEventTime;
        public string UserIp;
        // 客户端主逻辑版本号
        public string ClientVersion;
        // 客户端资源、配置版本号
        public string ClientResourceVersion;
        // 0:玩家行为状态 1-16:预留 17-19:充值次数(17充值次数 18/19 充值金额) 20-26:其他数据
        public int ReservedFlag;

        /// <summary>
        /// Event is null on a bare BIBaseInfo and only holds a value on records built through a
        /// subclass, whose constructor assigns it.
        /// </summary>
        public string Event;
    }

    //玩家注册
    [Serializable]
    public class BIRegisterData
    {
    }

    public class BIRegisterInfo : BIBaseInfo
    {
        /// <summary>
        /// Created with the record, so staData is never null on a fresh BIRegisterInfo even though
        /// its payload class has no fields.
        /// </summary>
        public BIRegisterData staData = new BIRegisterData();
        public BIRegisterInfo()
        {
            // ToString on an enum value yields the member name, so Event becomes the text
            // "PlayerRegister" rather than a number. Renaming the enum member changes the recorded
            // text.
            Event = eBIEventType.PlayerRegister.ToString();
        }
    }

    //玩家登录流水
    [Serializable]
    public class BILoginData
    {
        public string LoginChannel;
    }

    public class BILoginInfo : BIBaseInfo
    {
        public BILoginData staData = new BILoginData();
        public BILoginInfo()
        {
            // Same pattern as registration: Event becomes "PlayerLogin".
            Event = eBIEventType.PlayerLogin.ToString();
        }
    }

    //登出日志
    [Serializable]
    public class BILogoutData
    {
        public string LogoutChannel;
    }

    public class BILogoutInfo : BIBaseInfo
    {
        public BILogoutData staData = new BILogoutData();
        public BILogoutInfo()
        {
            // The logout record uses the member PlayerOut, so its Event text is "PlayerOut" and
            // not a name built from the class.
            Event = eBIEventType.PlayerOut.ToString();
        }
    }

    //新手引导
    [Serializable]
    public class BITutorialsData
    {
        // 新手引导ID：新手阶段枚举
        public string TutorialId;
        // 新手步骤中的阶段：是更细节的划分
        public uint Tutorialsstep;
        public int Action;
    }

    public class BITutorialsInfo : BIBaseInfo
    {
        public BITutorialsData staData = new BITutorialsData();
        public BITutorialsInfo()
        {
            Event = eBIEventType.Tutorials.ToString();
        }
    }

    //关卡流水
    [Serializable]
    public class BILevelBeginData
    {
        //关卡ID
        public int Level;
        //使用关前道具1数量
        public int FrontBoosters1;
        //使用关前道具2数量
        public int FrontBoosters2;
        //使用关前道具3数量
        public int FrontBoosters3;
    }

    public class BILevelBeginInfo : BIBaseInfo
    {
        public BILevelBeginData staData = new BILevelBeginData();
        public BILevelBeginInfo()
        {
            Event = eBIEventType.LevelBegin.ToString();
        }
    }

    /// <summary>
    /// The three booster arrays are not created here, so they stay null until a caller assigns
    /// them, even though the payload object itself exists from construction.
    /// </summary>
    [Serializable]
    public class BILevelFinishData
    {
        //关卡ID
        public int Level;
        public uint Seed;
        //关卡失败次数
        public int Times;
        //关卡星级
        public int Star;
        //过关奖励
        public int Coin;
        //剩余步数
        public int LeftSteps;
        //追加步数
        public int AddSteps;
        //使用关前道具
        public BILevelBoosterData[] FrontBoosters;
        //过关奖励道具
        public BILevelBoosterData[] LevelBoosters;
        //追加道具
        public BILevelBoosterData[] AddBoosters;
        //历时时间
        public int CostTime;
        //完成状态
        public int State;
    }

    /// <summary>
    /// One booster line in a level-finish record. The same type serves the front, reward and added
    /// booster arrays, each entry pairing an Id string with a Count.
    /// </summary>
    [Serializable]
    public class BILevelBoosterData
    {
        public string Id;
        public int Count;
    }

    public class BILevelFinishInfo : BIBaseInfo
    {
        /// <summary>
        /// Created eagerly, but the booster arrays inside it remain null.
        /// </summary>
        public BILevelFinishData staData = new BILevelFinishData();
        public BILevelFinishInfo()
        {
            Event = eBIEventType.LevelFinish.ToString();
        }
    }


    //体力流水
    [Serializable]
    public class BICostLivesData
    {
        //体力数
        public int Num;
        // 来源：
        // 1-自然恢复
        //2-通关获取
        //3-任务获取
        //4-VIP赠送
        //5-好友赠送
        //6-等级提升奖励
        //7-购买商品
        //8-游戏奖励
        //9-新手赠送
        //10-参加社交活动
        //11-时间购买
        //12-回复
        public int Action;
        // 扩展信息，不同来源表示不同意义
        public string ActionDetail;
        // 体力无限时间
        public int Limitless;
    }

    public class BICostLivesInfo : BIBaseInfo
    {
        public BICostLivesData staData = new BICostLivesData();
        public BICostLivesInfo()
        {
            // The lives record is tagged Lives, so its Event text does not match the class name
            // BICostLivesInfo.
            Event = eBIEventType.Lives.ToString();
        }
    }

    //收入流水
    [Serializable]
    public class BIRevenueData
    {
        //美分
        public int RevenueUsd;
        //商品类型
        public int ProductType;
        //商品ID
        public int ProductId;
        //计费点类型
        public int PayType;
    }

    public class BIRevenueInfo : BIBaseInfo
    {
        public BIRevenueData staData = new BIRevenueData();
        public BIRevenueInfo()
        {
            // Event becomes "Revenue". RevenueUsd in the payload is an int of cents, so 4.99
            // dollars is stored as 499.
            Event = eBIEventType.Revenue.ToString();
        }
    }

    //货币流水
    [Serializable]
    public class BITokenData
    {
        //来源
        public int Action;
        //类型
        public int TokenType;
        //来源细节
        public int ActionDetail;
        //货币数量
        public int Num;
    }


    public class BITokenInfo : BIBaseInfo
    {
        /// <summary>
        /// Unlike BICostLivesData, the token payload stores ActionDetail as an int rather than a
        /// string.
        /// </summary>
        public BITokenData staData = new BITokenData();

        public BITokenInfo()
        {
            Event = eBIEventType.Token.ToString();
        }
    }
    
    //任务流水
    [Serializable]
    public class BIQuestData
    {
        //任务ID
        public int QuestId;
        //发放数量
        public int Num;
        //类型
        public int TokenType;
    }


    public class BIQuestInfo : BIBaseInfo
    {
        /// <summary>
        /// The quest payload is created with the record like the others and holds only an id, an
        /// amount and a TokenType int.
        /// </summary>
        public BIQuestData staData = new BIQuestData();

        public BIQuestInfo()
        {
            Event = eBIEventType.Quest.ToString();
        }
    }

    //英雄建造流水
    [Serializable]
    public class BIBuildingData
    {
        //完成的建筑
        public int Building;
        //完成的英雄格数
        public int HeroFinish;
        //英雄ID
        public int HeroId;
    }
}
