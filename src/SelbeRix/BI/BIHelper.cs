/*
 * Collects analytics (BI) events as JSON lines in a local file and uploads them over HTTP. Each
 * BIManager Log* method builds one typed record; Log initializes BIHelper on first use,
 * FillDefaultField stamps device, version, network and time fields, and Write appends the record
 * to the active .log.i file. Every frame Update calls UploadBI, which renames the active file to a
 * timestamped .log once it is old, large or forced, then, at most every 30 seconds and only when
 * online with nothing pending, hands one .log file to BIUpload. BIUpload posts it as multipart
 * form data through two asynchronous callbacks, sharing static wait flags with UploadBI, and
 * deletes the file only when the server's JSON code is 200.
 */
using UnityEngine;
using SelbeRix.Common;
using System;
using LuaInterface;
using LitJson;
using System.Net;
using System.Collections.Generic;
using System.Text;

using System.IO;

namespace SelbeRix.BI
{
    /// <summary>
    /// Static, process-wide holder of device, install-time and endpoint values. Until Init runs,
    /// its fields keep their initial placeholders: empty strings, jailbreak "0", install time 0 and
    /// a built-in BI address. BIManager.FillDefaultField reads them through the getters below for
    /// every record.
    /// </summary>
    public class BIHelper
    {
        /// <summary>
        /// log文件限制大小
        /// </summary>
        public const int MaxFileSize = 1024 * 4;

        /// <summary>
        /// log文件等待生成时间
        /// </summary>
        public const int MaxWaitSeconds = 60;

        /// <summary>
        /// LOG路径
        /// </summary>
        static private string _logPath = AssetPathDefine.ArchivesPath + @"/log/";

        /// <summary>
        /// 是否已经初始化
        /// </summary>
        static private bool _inited = false;

        /// <summary>
        /// 通道
        /// </summary>
        static private string _channel = string.Empty;

        /// <summary>
        /// 唯一识别码
        /// </summary>
        static private string _uniqueIdentifier = string.Empty;

        /// <summary>
        /// 设备型号
        /// </summary>
        static private string _deviceMode = string.Empty;

        /// <summary>
        /// 设备操作系统
        /// </summary>
        static private string _deviceOS = string.Empty;

        /// <summary>
        /// 设备平台
        /// </summary>
        static private string _devicePlatform = string.Empty;

        /// <summary>
        /// 越狱
        /// </summary>
        static private string _jailbreak = "0";

        /// <summary>
        /// 安装时间
        /// </summary>
        static private Int64 _installTime;

        /// <summary>
        /// 使用HTTPS
        /// </summary>
        static private bool _useHttps = false;

        /// <summary>
        /// BIURL
        /// </summary>
        static private string _biUrl = "http://bi-test.example:16001/dataStatistics";

        /// <summary>
        /// UTF8编码
        /// </summary>
        static private System.Text.UTF8Encoding _utf8 = new System.Text.UTF8Encoding(false);

        /// <summary>
        /// 初始化BI
        /// </summary>
        static public void Init()
        {
            // Init runs at most once per process: the flag is set before any other work, so later
            // calls, including the lazy call from BIManager.Log, return at once.
            if (_inited)
                return;

            _inited = true;

            // PlayerPrefs stores only 32-bit ints, so the 64-bit install timestamp is kept as two
            // keys; unless both exist, a fresh time is taken and saved, and later launches read it
            // back instead.
            if (!PlayerPrefs.HasKey("install_time_h") ||
                !PlayerPrefs.HasKey("install_time_l"))
            {
                _installTime = CurTimestamp;
                // Splits the seconds value into its upper and lower 32 bits. Example:
                // 5,000,000,000 gives high = 1 and low = 705,032,704.
                int high = (int)((_installTime >> 32) & 0xFFFFFFFF);
                int low = (int)(_installTime & 0xFFFFFFFF);

                PlayerPrefs.SetInt("install_time_h", high);
                PlayerPrefs.SetInt("install_time_l", low);
                // Writes both keys to disk now instead of leaving them pending in memory.
                PlayerPrefs.Save();
            }
            else
            {
                int high = PlayerPrefs.GetInt("install_time_h", 0);
                int low = PlayerPrefs.GetInt("install_time_l", 0);
                // Rebuilds the value from the stored halves; with high = 1 and low = 705,032,704
                // this yields 5,000,000,000 again.
                _installTime = (((long)high) << 32) | (long)low;
            }

            // Write and UploadBI build their file paths inside this directory, so it is created
            // here before any record is written.
            if (!Directory.Exists(LogPath))
            {
                Directory.CreateDirectory(LogPath);
            }

            // Channel and platform are fixed strings here, not read from the device.
            _channel = "Android";
            // Identity, model and OS come from Unity's SystemInfo; SetAndroidUtil, when called,
            // can replace the identifier and the jailbreak flag.
            _uniqueIdentifier = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            _deviceMode = SystemInfo.deviceModel;
            _deviceOS = SystemInfo.operatingSystem;
            _devicePlatform = "Android";

            // 初始化服务器地址
            _biUrl = AppManifest.GetInstance().GetBIServiceAddr();
        }

        /// <summary>
        /// 设置
        /// </summary>
        static protected void SetAndroidUtil()
        {
            // Sets Unity's identifier first, so if any plugin call below throws, that value
            // remains in place.
            _uniqueIdentifier = UnityEngine.SystemInfo.deviceUniqueIdentifier;

            AndroidJavaObject androidUtilObj = null;
            AndroidJavaObject currentActivityObj = null;
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The current activity is taken from UnityPlayer and passed to the plugin's
                // setContext before IsRoot and GetIdentifier are called.
                currentActivityObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }

            // Both Java class handles sit in using blocks so they are disposed once the needed
            // objects are fetched.
            using (AndroidJavaClass jclass = new AndroidJavaClass("com.cyou.mrd.unityplugin.AndroidUtil"))
            {
                if (jclass != null)
                {
                    androidUtilObj = jclass.CallStatic<AndroidJavaObject>("AndroidUtilInstance");
                    androidUtilObj.Call("setContext", currentActivityObj);

                    // A rooted device switches Jailbreak to "1"; nothing here sets it back to "0".
                    bool isRoot = androidUtilObj.Call<bool>("IsRoot");
                    if (isRoot)
                        _jailbreak = "1";

                    _uniqueIdentifier = androidUtilObj.Call<string>("GetIdentifier");
                    // Falls back to Unity's identifier when the plugin returns null, empty or this
                    // fixed value, so those results never reach DeviceIdentifier or UserId.
                    if (string.IsNullOrEmpty(_uniqueIdentifier) || _uniqueIdentifier == "02:00:00:00:00:00")
                    {
                        _uniqueIdentifier = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                    }
                }
            }
        }

        static public string LogPath
        {
            get { return _logPath; }
        }

        static public bool IsInited
        {
            get { return _inited; }
        }

        static public bool UseHttps
        {
            get { return _useHttps; }
        }

        /// <summary>
        /// Holds the built-in address until Init replaces it with the BI service address from
        /// AppManifest; ProcHttpUpload posts to whatever this returns at call time.
        /// </summary>
        static public string BIUrl
        {
            get { return _biUrl; }
        }

        static public string Channel
        {
            get { return _channel; }
        }

        static public string DeviceIdentifier
        {
            get { return _uniqueIdentifier; }
        }

        static public string DeviceModel
        {
            get { return _deviceMode; }
        }

        static public string DeviceOS
        {
            get { return _deviceOS; }
        }

        static public string DevicePlatform
        {
            get { return _devicePlatform; }
        }

        static public string Jailbreak
        {
            get { return _jailbreak; }
        }

        static public string CurTime
        {
            get
            {
                // Local time with dashes only, used by UploadBI as a file name. It has one-second
                // resolution, so two rotations within the same second yield the same name and
                // trigger the underscore prefix loop there.
                return DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            }
        }

        /// <summary>
        /// The Unix epoch converted to local time, so subtracting it from the local DateTime.Now
        /// gives roughly the seconds since the epoch.
        /// </summary>
        static System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

        static public Int64 CurTimestamp
        {
            get
            {                
                // Whole seconds, truncated by the cast; used for the install time and for each
                // record's DtEventTime.
                return (Int64)(DateTime.Now - startTime).TotalSeconds;
            }
        }

        static public int LocalVersion
        {
            // Version numbers are read from AppManifest on every access, not cached here.
            get { return AppManifest.GetInstance().ClientVersion; }
        }

        static public int ResVersion
        {
            get { return AppManifest.GetInstance().DataVersion; }
        }

        static public string StrLocalVersion
        {
            get { return AppManifest.GetInstance().ClientVersion.ToString(); }
        }

        static public string NetworkDesc
        {
            get {

                // Maps Unity's reachability only: any carrier data connection reports "4g", any
                // local-area connection "wifi", and no connection "offline"; the actual carrier
                // technology is not measured.
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    return "4g";
                }

                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    return "wifi";
                }

                return "offline";                
            }
        }

        static public string IP
        {
            get
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    return UnityEngine.Network.player.ipAddress;
                }

                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    string name = Dns.GetHostName();
                    IPHostEntry ipdnsip = Dns.GetHostEntry(name);
                    System.Net.IPAddress[] ipas = ipdnsip.AddressList;

                    return ipas[ipas.Length - 1].ToString();
                }

                return "0.0.0.0";
            }
        }

        static public string UserId
        {
            // The user id is the device identifier, so all records from one device share it.
            get { return BIHelper.DeviceIdentifier; }
        }

        static public Int64 InstallTime
        {
            get { return _installTime; }
            // Changes the install time in memory only; PlayerPrefs keeps the value written by
            // Init.
            set { _installTime = value; }
        }
    }

    /// <summary>
    /// BIManager
    /// </summary>
    public class BIManager : MonoBehaviourSingleton<BIManager>
    {
        /// <summary>
        /// 强制上传
        /// </summary>
        private bool _forceUpload;

        /// <summary>
        /// 上次尝试上传时间
        /// </summary>
        private float _lastTryUploadTime;

        /// <summary>
        /// 创建文件时间
        /// </summary>        
        private DateTime _createFileTime = DateTime.Now;

        /// <summary>
        /// 关卡前道具
        /// </summary>
        private List<BILevelBoosterData> _frontBoosters = new List<BILevelBoosterData>();

        /// <summary>
        /// 关卡中道具
        /// </summary>
        private List<BILevelBoosterData> _levelBoosters = new List<BILevelBoosterData>();

        /// <summary>
        /// 增加的道具
        /// </summary>
        private List<BILevelBoosterData> _addBoosters = new List<BILevelBoosterData>();

        void Start()
        {
            // Forces rotation of the active file on the first Update after BIHelper is
            // initialized; Update returns early before Init, so the flag stays set until then.
            _forceUpload = true;
        }

        /// <summary>
        /// 注册日志
        /// </summary>
        public void LogRegister()
        {
            // Each Log* method follows one pattern: build a typed record, copy any arguments into
            // its staData payload, then call Log, which initializes BIHelper if needed, stamps the
            // shared fields and appends the record to disk.
            BIRegisterInfo info = new BIRegisterInfo();
            this.Log(info);
        }

        /// <summary>
        /// 登录日志
        /// </summary>
        /// <param name="channel">渠道</param>
        public void LogLogin(string channel)
        {
            BILoginInfo info = new BILoginInfo();
            // The channel argument is stored as given and is independent of BIHelper.Channel.
            info.staData.LoginChannel = channel;
            this.Log(info);
        }

        /// <summary>
        /// 登出日志
        /// </summary>
        /// <param name="channel">渠道</param>
        public void LogLogout(string channel)
        {
            BILogoutInfo info = new BILogoutInfo();
            info.staData.LogoutChannel = channel;
            this.Log(info);
        }

        /// <summary>
        /// 引导日志
        /// </summary>
        /// <param name="tutorialId">引导ID</param>
        /// <param name="tutorialStep">引导阶段</param>
        /// <param name="action">操作类型</param>
        public void LogTutorials(string tutorialId, uint tutorialStep, int action)
        {
            BITutorialsInfo info = new BITutorialsInfo();
            info.staData.TutorialId = tutorialId;
            info.staData.Tutorialsstep = tutorialStep;
            info.staData.Action = action;
            this.Log(info);
        }

        /// <summary>
        /// 关卡开始日志
        /// </summary>
        /// <param name="level">关卡ID</param>
        /// <param name="frontBoosters1">带入1号道具数量</param>
        /// <param name="frontBoosters2">带入2号道具数量</param>
        /// <param name="frontBoosters3">带入3号道具数量</param>
        public void LogLevelBegin(int level, int frontBoosters1, int frontBoosters2, int frontBoosters3)
        {
            BILevelBeginInfo info = new BILevelBeginInfo();
            info.staData.Level = level;
            // Three fixed booster slots arrive as separate counts here, unlike LogLevelFinish,
            // which takes dictionaries.
            info.staData.FrontBoosters1 = frontBoosters1;
            info.staData.FrontBoosters2 = frontBoosters2;
            info.staData.FrontBoosters3 = frontBoosters3;
            this.Log(info);
        }

        /// <summary>
        /// 关卡结束日志
        /// </summary>
        /// <param name="level">关卡ID</param>
        /// <param name="seed">关卡字库</param>
        /// <param name="times">尝试次数</param>
        /// <param name="star">获得星星数量</param>
        /// <param name="coin">获得货币数量</param>
        /// <param name="leftSteps">剩余步数</param>
        /// <param name="addSetps">添加步数</param>
        /// <param name="frontBoosters">带入道具</param>
        /// <param name="levelBoosters">关卡使用道具</param>
        /// <param name="addBoosters">增加的道具</param>
        /// <param name="costTime">游戏时间</param>
        /// <param name="state">-1:退出，0:胜利，1:胜利，2:失败</param>
        public void LogLevelFinish(int level, uint seed, int times, int star, int coin, int leftSteps, int addSetps, Dictionary<string, int> frontBoosters, Dictionary<string, int> levelBoosters, Dictionary<string, int> addBoosters, int costTime, int state)
        {
            BILevelFinishInfo info = new BILevelFinishInfo();
            info.staData.Level = level;
            info.staData.Seed = seed;
            info.staData.Times = times;
            info.staData.Star = star;
            info.staData.Coin = coin;
            info.staData.LeftSteps = leftSteps;
            info.staData.AddSteps = addSetps;

            // The three member lists are reused scratch buffers: each is cleared, filled from its
            // dictionary in enumeration order, then copied with ToArray, so the record keeps its
            // own array and the next call can clear the list. Example: {"a": 2} becomes one entry
            // with Id "a" and Count 2. Each dictionary must be non-null; an empty one yields an
            // empty array.
            _frontBoosters.Clear();
            foreach (KeyValuePair<string, int> pair in frontBoosters)
            {
                _frontBoosters.Add(new BILevelBoosterData { Id = pair.Key, Count = pair.Value });
            }

            _levelBoosters.Clear();
            foreach (KeyValuePair<string, int> pair in levelBoosters)
            {
                _levelBoosters.Add(new BILevelBoosterData { Id = pair.Key, Count = pair.Value });
            }

            _addBoosters.Clear();
            foreach (KeyValuePair<string, int> pair in addBoosters)
            {
                _addBoosters.Add(new BILevelBoosterData { Id = pair.Key, Count = pair.Value });
            }

            info.staData.FrontBoosters = _frontBoosters.ToArray();
            info.staData.LevelBoosters = _levelBoosters.ToArray();
            info.staData.AddBoosters = _addBoosters.ToArray();
            
            info.staData.CostTime = costTime;
            info.staData.State = state;

            this.Log(info);
        }

        /// <summary>
        /// 记录体力变化
        /// </summary>
        /// <param name="num">变化数量</param>
        /// <param name="action">产生方式</param>
        /// <param name="actionDetail">产生方式明细</param>
        /// <param name="limitless">剩余无限时间,-1表示不变</param>
        public void LogCostLives(int num, int action, int actionDetail, int limitless, params object[] actionDetailParams)
        {
            BICostLivesInfo info = new BICostLivesInfo();
            info.staData.Num = num;
            info.staData.Action = action;
            string actionDetailDesc = actionDetail.ToString();
            // Appends each extra parameter after a comma. Example: actionDetail 3 with params 5
            // and "x" gives "3,5,x"; with no params the result is just "3". Each parameter must be
            // non-null because ToString is called on it.
            for (int i = 0; i < actionDetailParams.Length; i++)
            {
                actionDetailDesc = actionDetailDesc + "," + actionDetailParams[i].ToString();
            }
            info.staData.ActionDetail = actionDetailDesc;
            info.staData.Limitless = limitless;
            this.Log(info);
        }

        /// <summary>
        /// 记录货币使用
        /// </summary>
        /// <param name="usd">现金</param>
        /// <param name="productType">商品类型 : 1钻石商店 2教学礼包 3绑定礼包 4月卡类</param>
        /// <param name="productId">记录的具体购买的月卡档位，这里几个字段一样的</param>
        /// <param name="payType">付费类型 1:GooglePlay 2:华为 3:360',</param>
        public void LogRevenue(int usd, int productType, int productId, int payType)
        {
            BIRevenueInfo info = new BIRevenueInfo();
            // Amount, product type, product id and pay type are copied unchanged; no conversion
            // happens here.
            info.staData.RevenueUsd = usd;
            info.staData.ProductType = productType;
            info.staData.ProductId = productId;
            info.staData.PayType = payType;
            this.Log(info);
        }

        /// <summary>
        /// 记录货币变化
        /// </summary>
        /// <param name="tokenType">货币类型</param>
        /// <param name="action">产生方式 1:任务奖励，2:任务领取，3:月卡奖励，4:开宝箱获得，5:充值，6:抽奖券，7:商店购买</param>
        /// <param name="acDetail">产生方式详情，主要用于记录产出货币消耗货币的具体来源，不同产出货币的渠道进行特别记录</param>
        /// <param name="num">变化数量</param>
        public void LogToken(int tokenType, int action, int acDetail, int num)
        {
            BITokenInfo info = new BITokenInfo();
            // All four values are stored as passed; the meaning of action and detail codes is the
            // caller's convention.
            info.staData.TokenType = tokenType;
            info.staData.Action = action;
            info.staData.ActionDetail = acDetail;
            info.staData.Num = num;
            this.Log(info);
        }

        /// <summary>
        /// 记录任务领取
        /// </summary>
        /// <param name="questId">任务id</param>
        /// <param name="num">数量</param>
        /// <param name="tokenType">0代表体力，1代表钻石</param>
        public void LogQuest(int questId, int num, int tokenType)
        {
            BIQuestInfo info = new BIQuestInfo();
            info.staData.QuestId = questId;
            info.staData.Num = num;
            info.staData.TokenType = tokenType;
            this.Log(info);
        }

        /// <summary>
        /// 记录建筑升级
        /// </summary>
        /// <param name="building">建筑id</param>
        /// <param name="heroFinish">起飞方式，0直接点击 1宝箱加速 2游戏匹配</param>
        /// <param name="heroId">英雄id</param>
        public void LogBuilding(int building, int heroFinish, int heroId)
        {
            BIBuildingInfo info = new BIBuildingInfo();
            info.staData.Building = building;
            info.staData.HeroFinish = heroFinish;
            info.staData.HeroId = heroId;
            this.Log(info);
        }

        /// <summary>
        /// 记录对话
        /// </summary>
        /// <param name="dialogureId">对话战斗id</param>
        /// <param name="dialogueNo">对话战斗序列号</param>
        /// <param name="click">点击类型</param>
        public void LogDialogue(int dialogureId, int dialogueNo, eDialogueClick click)
        {
            BIDialogueInfo info = new BIDialogueInfo();
            info.staData.DialogueID = dialogureId;
            info.staData.DialogueNo = dialogueNo;
            // The enum is stored as its underlying int value.
            info.staData.Click = (int)click;
            this.Log(info);
        }

        /// <summary>
        /// 选择
        /// </summary>
        public void LogSelection(int dialogureId, int selectionId, int opt)
        {
            BISelectionInfo info = new BISelectionInfo();
            info.staData.DialogueID = dialogureId;
            info.staData.SelectionID = selectionId;
            info.staData.Select = opt;
            this.Log(info);
        }

        /// <summary>
        /// 时间
        /// </summary>
        public void LogTime(string key, int milliseconds)
        {
            BITimeInfo info = new BITimeInfo();
            info.staData.key = key;
            info.staData.milliseconds = milliseconds;
            this.Log(info);
        }

        /// <summary>
        /// 网络状态
        /// </summary>
        public void LogNetworking(int stat)
        {
            BINetWorkingInfo info = new BINetWorkingInfo();
            info.staData.Stat = stat;
            this.Log(info);
        }

        /// <summary>
        /// 进入剧情
        /// </summary>
        public void LogIntroStory(int step)
        {
            BIIntroStoryInfo info = new BIIntroStoryInfo();
            info.staData.Step = step;
            this.Log(info);
        }

        /// <summary>
        /// 记录玩家获得道具，除关卡外
        /// </summary>
        public void LogAcquireBoosters(EBIAcquireBoosterDetail actionDetail, uint boosterId, uint count)
        {
            BIAcquireBoostersInfo info = new BIAcquireBoostersInfo();
            info.staData.Action = 0; // 这里策划写着的，固定值0
            // Only the detail varies between calls; the enum is stored as its int value.
            info.staData.ActionDetail = (int)actionDetail;
            info.staData.BoosterId = boosterId;
            info.staData.Count = count;
            this.Log(info);
        }

        /// <summary>
        /// 记录任务引导过程
        /// </summary>
        public void LogTaskTutorial(int tutorialsStep, int action)
        {
            BITaskTutorialInfo info = new BITaskTutorialInfo();
            info.staData.Tutorialsstep = tutorialsStep;
            info.staData.Action = action;
            this.Log(info);
        }

        /// <summary>
        /// 记录公共引导过程
        /// </summary>
        public void LogPublicTutorial(int tutorialsStep, int action)
        {
            BIPublicTutorialInfo info = new BIPublicTutorialInfo();
            info.staData.Tutorialsstep = tutorialsStep;
            info.staData.Action = action;
            this.Log(info);
        }

        /// <summary>
        /// 公会建筑记录
        /// </summary>
        public void LogPublicBuilding(int buildingId, int appearanceSelect)
        {
            BIPublicBuildingInfo info = new BIPublicBuildingInfo();
            info.staData.Building = buildingId;
            info.staData.Select = appearanceSelect;
            this.Log(info);
        }

        /// <summary>
        /// 点击改名按钮的记录
        /// </summary>
        public void LogNamePlayer()
        {
            BINamePlayerInfo info = new BINamePlayerInfo();
            this.Log(info);
        }

        /// <summary>
        /// 点击开宝箱
        /// </summary>
        public void LogChest()
        {
            BIChestInfo info = new BIChestInfo();
            this.Log(info);
        }

        /// <summary>
        /// 许可证发行
        /// </summary>
        public void LogIssuePermit()
        {
            BIIssuePermitInfo info = new BIIssuePermitInfo();
            this.Log(info);
        }

        /// <summary>
        /// 飞行手册的关卡里程碑日志
        /// </summary>
        /// <param name="mstId">对应id</param>
        public void LogMilestone(int mstId)
        {
            BIMilestoneInfo info = new BIMilestoneInfo();
            // The milestone id is copied unchanged into the payload's m_MstId.
            info.staData.m_MstId = mstId;
            this.Log(info);
        }

        /// <summary>
        /// 记录BI
        /// </summary>
        /// <param name="info"></param>
        private void Log(BIBaseInfo info)
        {
            // Lazy initialization: the first record from any Log* method runs BIHelper.Init, so
            // device fields and the install time are set before FillDefaultField reads them.
            if (!BIHelper.IsInited)
            {
                BIHelper.Init();
            }

            FillDefaultField(info);

            Write(info);
        }

        /// <summary>
        /// 填充默认字段
        /// </summary>
        /// <param name="info"></param>
        private void FillDefaultField(BIBaseInfo info)
        {
            // Stamps the fields shared by every record. GameSvrId and RegChannel are empty
            // strings, Vopenid is a fixed string, and ReservedFlag is 0, whatever the event.
            info.GameSvrId = string.Empty;
            info.InstallTime = BIHelper.InstallTime;
            info.Vopenid = "test";
            info.Network = BIHelper.NetworkDesc;
            info.RegChannel = string.Empty;
            info.DeviceId = BIHelper.DeviceIdentifier;
            info.SystemHardware = BIHelper.DeviceModel;
            info.SystemSoftware = BIHelper.DeviceOS;

            // Event time, network and IP are read now, at logging time, not at upload time;
            // reading IP may do a DNS lookup on carrier networks.
            info.DtEventTime = BIHelper.CurTimestamp;
            info.UserIp = BIHelper.IP;
            info.ClientVersion = BIHelper.LocalVersion.ToString();
            info.ClientResourceVersion = BIHelper.ResVersion.ToString();
            info.ReservedFlag = 0;
        }

        /// <summary>
        /// 写入BI记录
        /// </summary>
        private void Write(BIBaseInfo info)
        {
            // Appends one JSON object per line to the active .log.i file in LogPath; UploadBI
            // later renames that file and uploads it whole. A null record writes nothing.
            if (info == null)
                return;

            string createFileName = string.Format("{0}/.log.i", BIHelper.LogPath);

            // JsonUtility serializes public fields, so the subclass's staData payload is written
            // as a nested object because the payload classes are marked Serializable.
            string value = JsonUtility.ToJson(info);

            // Creating the file resets _createFileTime, which starts UploadBI's 60-second age
            // window; appending to an existing file leaves it unchanged. The empty using block
            // closes the new handle at once so the append below can open the file.
            if (!File.Exists(createFileName))
            {
                using (File.Create(createFileName)) { }

                _createFileTime = System.DateTime.Now;
            }

            // Append mode writes after the existing content, so earlier records in the active file
            // are kept.
            using (System.IO.FileStream fs = new System.IO.FileStream(createFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write))
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, System.Text.Encoding.UTF8))
                {
                    try
                    {
                        sw.WriteLine(value);
                    }
                    finally
                    {
                        if (sw != null)
                        {
                            sw.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update()
        {
            // Nothing is rotated or uploaded until BIHelper has been initialized, which happens on
            // the first logged record or an explicit Init call.
            if (!BIHelper.IsInited)
            {
                return;
            }

            UploadBI(_forceUpload);

            // The force flag applies to exactly one UploadBI call.
            if (_forceUpload)
                _forceUpload = false;
        }

        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="force">是否强制执行</param>
        public void UploadBI(bool force)
        {
            // Phase one runs on every call: the active file is renamed when it is older than
            // MaxWaitSeconds counted from _createFileTime, larger than MaxFileSize, or force is
            // set. Any exception in this phase is logged and swallowed so the upload phase below
            // still runs.
            string createFileName = string.Format("{0}/.log.i", BIHelper.LogPath);

            try
            {
                if (File.Exists(createFileName))
                {
                    FileInfo fileInfo = new FileInfo(createFileName);

                    if (fileInfo != null)
                    {
                        // Example: a 5,000-byte file rotates at once because 5,000 > 4,096; a
                        // 100-byte file created 61 seconds ago rotates because 61 > 60; a forced
                        // call rotates even an empty file.
                        if (((DateTime.Now - _createFileTime).TotalSeconds > BIHelper.MaxWaitSeconds) ||
                            fileInfo.Length > BIHelper.MaxFileSize || force)
                        {
                            // The rotated name is the current local time plus .log; the active
                            // .log.i does not end in .log, so the upload search below leaves it
                            // alone.
                            string newFileName = string.Format("{0}/{1}.log", BIHelper.LogPath, BIHelper.CurTime);

                            // While the name is taken, another underscore is prefixed: X.log, then
                            // _X.log, then __X.log, until a free name is found.
                            while (true)
                            {
                                if (!File.Exists(newFileName))
                                    break;

                                // The "_" goes before the file name, so the log stays in LogPath.
                                newFileName = BIHelper.LogPath + "_" + Path.GetFileName(newFileName);
                            }

                            // After the move the active file is gone, so the next Write creates a
                            // new one and restarts the age window.
                            System.IO.File.Move(createFileName, newFileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugWrapper.GetInstance().Log(ex.Message);
            }

            // Phase two: at most one upload is in flight, since ProcHttpUpload raises both
            // BIUpload flags and its callbacks clear them.
            if (BIUpload.WaitRequestStream || BIUpload.WaitResponse)
                return;

            // An upload is attempted at most once per 30 seconds of real time; because
            // _lastTryUploadTime starts at 0, the first attempt waits until 30 seconds after
            // startup.
            if (Time.realtimeSinceStartup - _lastTryUploadTime <= 30f)
                return;

            // The timestamp is updated before the reachability check, so an offline attempt also
            // uses up the 30-second window.
            _lastTryUploadTime = Time.realtimeSinceStartup;

            if (Application.internetReachability == NetworkReachability.NotReachable)
                return;

            string logPath = BIHelper.LogPath;
            // Only the first .log file returned is sent per attempt and the rest wait for later
            // attempts; a file stays in the directory until the server confirms it, so a failed
            // upload can be picked again.
            string[] files = Directory.GetFiles(logPath, "*.log");

            if (files.Length > 0)
            {
                BIUpload.ProcHttpUpload(files[0], BIHelper.BIUrl);
            }
        }
    }

    /// <summary>
    /// 上传
    /// </summary>    
    public class BIUpload
    {
        /// <summary>
        /// 上传中的文件
        /// </summary>
        protected static string _uploadingFileName = string.Empty;

        /// <summary>
        /// 等待请求流
        /// </summary>
        protected static bool _waitRequestStream;

        /// <summary>
        /// 等待响应
        /// </summary>
        protected static bool _waitResponse;

        /// <summary>
        /// 是否等待请求流
        /// </summary>
        static public bool WaitRequestStream
        {
            // Both flags are written by the asynchronous callbacks, which can run off the Unity
            // main thread, and read by BIManager.UploadBI to decide whether a new upload may
            // start.
            get { return _waitRequestStream; }
        }

        /// <summary>
        /// 是否等待响应
        /// </summary>
        static public bool WaitResponse
        {
            get { return _waitResponse; }
        }

        /// <summary>
        /// 验证回调
        /// </summary>
        protected static bool CheckValidationResult(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts the certificate only when the platform reports no SSL policy errors.
            // ProcHttpUpload installs this through ServicePointManager, which applies to later
            // requests in the whole process, only when UseHttps is true.
            System.Console.WriteLine("accept" + certificate);
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// 边界
        /// </summary>
        protected static string _boundary = string.Empty;

        /// <summary>
        /// 执行HTTP上传
        /// </summary>
        static public void ProcHttpUpload(string file, string uri)
        {
            // The callbacks read the file path from this static field, which is why UploadBI keeps
            // uploads to one at a time.
            _uploadingFileName = file;

            if (BIHelper.UseHttps)
            {
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            }

            // 第1步，创建HttpWebRequest对象。
            HttpWebRequest webRequest = WebRequest.Create(uri) as HttpWebRequest;

            webRequest.Timeout = 10000;

            // A fresh cookie container per request, so no cookies carry over between uploads.
            CookieContainer cookieContainer = new CookieContainer();
            webRequest.CookieContainer = cookieContainer;
            webRequest.AllowAutoRedirect = true;

            // 第2步，修改HTTP对象属性。
            webRequest.Method = "POST";
            // The boundary is the current tick count in hexadecimal, e.g. 255 ticks would give
            // "FF"; HttpEndGetStreamCallback reuses this static value to frame the body, so it
            // must not change until that callback has run.
            _boundary = DateTime.Now.Ticks.ToString("X");
            webRequest.ContentType = "multipart/form-data;charset=utf-8;boundary=" + _boundary;

            // Both flags go up before the asynchronous call so UploadBI treats the upload as busy
            // from this point on.
            BIUpload._waitRequestStream = true;
            BIUpload._waitResponse = true;

            // 开始获取输出流
            webRequest.BeginGetRequestStream(HttpEndGetStreamCallback, webRequest);
            DebugWrapper.GetInstance().LogFormat("BI开始获取请求流 {0} {1}", file, uri);
        }

        /// <summary>
        /// 执行获取请求流回调
        /// </summary>
        protected static void HttpEndGetStreamCallback(IAsyncResult ar)
        {
            // Writes the multipart body in order: opening boundary, part headers naming the file,
            // the file bytes, closing boundary. On any exception the response wait is cleared and
            // no response is requested; on every path both streams are closed and the
            // request-stream flag is cleared in finally.
            bool exceptionHapped = false;

            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
            System.IO.Stream requestStream = null;
            System.IO.FileStream fileStream = null;
            try
            {
                requestStream = webRequest.EndGetRequestStream(ar);

                string fileName = Path.GetFileName(_uploadingFileName);
                var headerSB = new StringBuilder(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", fileName));
                byte[] multiparts = Encoding.UTF8.GetBytes(headerSB.ToString());
                // With boundary "FF" these are "\r\n--FF\r\n" before the part and "\r\n--FF--\r\n"
                // after it; the trailing "--" marks the final boundary.
                byte[] byteBefore = Encoding.UTF8.GetBytes("\r\n--" + _boundary + "\r\n");
                byte[] byteAfter = Encoding.UTF8.GetBytes("\r\n--" + _boundary + "--\r\n");

                fileStream = System.IO.File.OpenRead(_uploadingFileName);
                // The whole file is read into one array sized to its length before anything is
                // sent.
                byte[] postBytes = new byte[fileStream.Length];
                fileStream.Read(postBytes, 0, postBytes.Length);

                // 将请求写入输出流
                requestStream.Write(byteBefore, 0, byteBefore.Length);
                requestStream.Write(multiparts, 0, multiparts.Length);
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Write(byteAfter, 0, byteAfter.Length);

            }
            catch (Exception ex)
            {
                exceptionHapped = true;
                BIUpload._waitResponse = false;

                DebugWrapper.GetInstance().LogError(ex.ToString(), null);
            }
            finally
            {
                if (requestStream != null)
                {
                    requestStream.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                }

                BIUpload._waitRequestStream = false;
            }

            if (!exceptionHapped)
            {
                // Raised again only on this success path, since the catch path cleared it; it
                // stays up until the response callback finishes.
                BIUpload._waitResponse = true;
                // 开始获取响应
                webRequest.BeginGetResponse(HttpEndGetResponseCallback, webRequest);                
                DebugWrapper.GetInstance().LogFormat("BI等待获取请求回应 {0}", _uploadingFileName);
            }
        }

        /// <summary>
        /// 执行获取响应回调
        /// </summary>
        protected static void HttpEndGetResponseCallback(IAsyncResult ar)
        {
            // Deletes the uploaded file only when the response body parses as a JSON object whose
            // "code" is 200; any other code, a parse error or a failed request keeps the file for
            // a later attempt. _waitResponse is cleared in finally on every path, which lets
            // UploadBI start the next upload.
            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;

            HttpWebResponse httpResponse = null;
            try
            {
                httpResponse = (HttpWebResponse)webRequest.EndGetResponse(ar);
                System.IO.Stream stream = httpResponse.GetResponseStream();
                System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
                string content = streamReader.ReadToEnd();
                streamReader.Close();

                Dictionary<string, object> data = MiniJSON.Json.Deserialize(content) as Dictionary<string, object>;
                // The code comes from the JSON body, not the HTTP status; a missing "code" key, a
                // body that is not an object or a non-numeric value throws and lands in the catch
                // below.
                int codeJudge = int.Parse(data["code"].ToString());
                if (codeJudge != 200)
                {
                    DebugWrapper.GetInstance().LogErrorFormat("BI上传文件失败：{0}", BIUpload._uploadingFileName);
                }
                else
                {
                    System.IO.File.Delete(_uploadingFileName);
                    DebugWrapper.GetInstance().LogFormat("BI上传文件成功：{0}, 状态 {1}, 返回消息 {2}", _uploadingFileName, httpResponse.StatusDescription, content);
                }
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogErrorFormat("BI上传文件响应解析失败：{0} {1}", _uploadingFileName, e.ToString());
            }
            finally
            {
                BIUpload._waitResponse = false;
            }

            // The HTTP status is only logged here, after the delete decision, and does not affect
            // whether the file was removed.
            if (httpResponse != null && httpResponse.StatusCode != HttpStatusCode.OK)
            {
                DebugWrapper.GetInstance().LogFormat("BI上传文件网络状态错误：{0}, 状态 {1}", _uploadingFileName, httpResponse.StatusDescription);
            }
        }
    }

    /// <summary>
    /// Debug MonoBehaviour drawing three on-screen buttons: one calls BIHelper.Init, the other two
    /// log a register record or a "gp" login record through BIManager.
    /// </summary>
    public class TestBI : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnGUI()
        {
            int fontSize = GUI.skin.button.fontSize;
            // The button font is enlarged to 36 for these buttons and restored at the end, since
            // GUI.skin is shared with all other IMGUI drawing.
            GUI.skin.button.fontSize = 36;
            if (GUILayout.Button("InitBI"))
            {
                BIHelper.Init();
            }
            if (GUILayout.Button("Register"))
            {
                BIManager.GetInstance().LogRegister();
            }
            if (GUILayout.Button("Login"))
            {
                BIManager.GetInstance().LogLogin("gp");
            }
            GUI.skin.button.fontSize = fontSize;
        }
    }
}
