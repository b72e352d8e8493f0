/*
 * Drives the app's top-level flow: startup setup, login, entering and leaving match-3 levels, and
 * saving player data. Initialize sets up singletons and networking. LoadFirstScene checks the
 * account and reconciles the local and server profiles by version, then LoadMetaGameLogin starts
 * the logic layer and loads MetaGame, whose scene-loaded event runs Login. EnterLevel spends a
 * heart and loads the game scene; ExitLevel logs the result, refunds a cancel, and either
 * re-enters or returns to MetaGame. Once GameState is GameLogic, Update ticks LogicMain and
 * uploads data on request, and pause and quit save and upload as well.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using IxneLix.MetaGame;
using GameUtils;
using DisplayResolution;
using SelbeRix.BI;
using SelbeRix.Config;
using SelbeRix.Network;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Common;
using SelbeRix.Match3;
using SelbeRix.Tutorial;

namespace SelbeRix
{
    public class GameManager : MonoBehaviourSingleton<GameManager>
    {
        /// <summary>
        /// Set only by ExitLevel, true only when the level was passed; WaitLoadMetaGame reads it
        /// after MetaGame loads to decide whether to start the task tutorial.
        /// </summary>
        public static bool LevelState { get; set; }
        /// <summary>
        /// Set to TeachTask when WaitLoadMetaGame starts that tutorial.
        /// </summary>
        public static eTutorialState TutorialState { get; set; }

        /// <summary>
        /// Update, OnApplicationPause and OnApplicationQuit only do logic work once this is
        /// GameLogic, which LoadMetaGameLogin sets.
        /// </summary>
        public eGameState GameState;
        /// <summary>
        /// A request flag consumed by the next Update in GameLogic state, so several sets within
        /// one frame lead to a single save and upload.
        /// </summary>
        public bool NeedUploadPlayerData = false;

        /// <summary>
        /// Stops a second Login from running while one is in progress; LoginAsync clears it at the
        /// very end.
        /// </summary>
        private bool _isLogin = false;
        /// <summary>
        /// Blocks further EnterLevel calls from the moment a heart is spent until
        /// ProcessLevelLoadEnd has closed the loading UI.
        /// </summary>
        private bool _isEnterLevel = false;
        private static int LoginWaitSeconds = 15;

        /// <summary>
        /// A yield that holds a coroutine until something sets _keepWaiting to false; LoginAsync
        /// waits on one while an auto-running task is in progress.
        /// </summary>
        public class LoginYield : CustomYieldInstruction
        {
            public bool _keepWaiting = true;
            public override bool keepWaiting { get { return _keepWaiting; } }
        }
        /// <summary>
        /// Non-null only while LoginAsync is waiting on it; other code clears its _keepWaiting to
        /// let login continue.
        /// </summary>
        public static LoginYield YieldLogin { get; set; }

        /// <summary>
        /// LoadFirstScene returns one of these; LoadMetaGameLogin clears _keepWaiting.
        /// </summary>
        public class LoadFirstSceneYield : CustomYieldInstruction
        {
            public bool _keepWaiting = true;
            public override bool keepWaiting { get { return _keepWaiting; } }
        }

        // 初始化，此接口会被首先调用，场景中的其它脚本不应该进行初始化
        public void Initialize()
        {
            // A low background loading priority gives async asset loads less of each frame.
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            Application.targetFrameRate = 30; //fixed 30 fps
            Screen.sleepTimeout = SleepTimeout.NeverSleep; // dont sleep
            BIHelper.Init();
            DebugUtils.Init(gameObject);

            // 先初始化某些单例对象 若一些单例遇到lua处理表操作 会是null
            MonoBehaviourSingleton<GameConfigManager>.GetInstance();
            MonoBehaviourSingleton<LocalizationAssistant>.GetInstance();
            MonoBehaviourSingleton<CharacterManager>.GetInstance();
            MonoBehaviourSingleton<BuildingManager>.GetInstance();
            MonoBehaviourSingleton<LevelManager>.GetInstance();

            // 资源预加载
            // 在游戏初始化和进入新关卡之前，要进行资源预加载
            MonoBehaviourSingleton<ResourcePreloadManager>.instance.PreloadOnGameInitialize();
            // Both preload passes run at startup, the enter-level one included, before any level
            // has been opened.
            MonoBehaviourSingleton<ResourcePreloadManager>.instance.PreloadOnEnterLevel();

            // 初始化数据ASD
            var loginServer = LogicSingleton<AppManifest>.GetInstance().GetLoginServiceAddr();
            var serviceServer = LogicSingleton<AppManifest>.GetInstance().GetGameServiceAddr();
            // Runs here so the account and user-data requests made later in LoadFirstScene go to
            // these two addresses.
            NetworkModule.Instance.Init(loginServer, serviceServer);
        }

        private void OnDestroy()
        {
            DebugWrapper.GetInstance().Log("~GameManager was destroyed");
        }

        void Update()
        {
            // Before LoadMetaGameLogin switches the state, nothing is ticked and no upload
            // happens.
            if (GameState == eGameState.GameLogic)
            {
                // 逻辑帧的驱动
                LogicSingleton<LogicMain>.GetInstance().TickUpdate(gameObject);

                if (NeedUploadPlayerData)
                {
                    // Cleared before the save, so a request raised during the save or upload
                    // starts another round on a later frame instead of being lost.
                    NeedUploadPlayerData = false;
                    LogicSingleton<PlayerLogic>.GetInstance().SavePlayerData();//保存本地数据
                    // Passing false gives an ordinary upload; LoadFirstScene passes true when the
                    // local profile must overwrite the server copy.
                    UploadPlayerData(false);
                }
            }
        }

        protected void OnApplicationPause(bool paused)
        {
            // Only going into pause saves and uploads; resuming does nothing here.
            if (paused && GameState == eGameState.GameLogic)
            {
                LogicSingleton<PlayerLogic>.GetInstance().SavePlayerData();//保存本地数据
                UploadPlayerData(false);
                MonoBehaviourSingleton<BIManager>.instance.UploadBI(true);
            }
        }

        protected void OnApplicationQuit()
        {
            // Logout is logged on every quit, even one that happens before login has finished.
            MonoBehaviourSingleton<BIManager>.instance.LogLogout(BIHelper.Channel);
            if (GameState == eGameState.GameLogic)
            {
                // 逻辑的结束
                LogicSingleton<LogicMain>.GetInstance().Release();
                LogicSingleton<LogicMain>.ReleaseInstance();

                LogicSingleton<PlayerLogic>.GetInstance().SavePlayerData(); //保存本地数据
                UploadPlayerData(false);
            }
        }

        /// <summary>
        /// The returned yield keeps the caller waiting until LoadMetaGameLogin runs; on this path
        /// that happens only inside the user-data callback, after both requests have answered.
        /// </summary>
        public LoadFirstSceneYield LoadFirstScene()
        {
            // Runs on the first launch only: it logs reachability as 0 (not reachable) or 1 and
            // stores the same value under first_launch, so later launches skip the block.
            if (!PlayerPrefs.HasKey("first_launch"))
            {
                int networkState;
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    networkState = 0;
                else 
                    networkState = 1;

                MonoBehaviourSingleton<BIManager>.instance.LogNetworking(networkState);
                PlayerPrefs.SetInt("first_launch", networkState);
                PlayerPrefs.Save();
            }

            PBPlayerProfile oldPlayerData = PlayerDataManager.GetPlayerProfile();
            // With no local profile, one is seeded from the newbie config and stamped with the
            // device id, and playerdata_version is deleted so the check below falls back to
            // "1.0.1". If there is no newbie config, oldPlayerData stays null.
            if (oldPlayerData == null)
            {
                PBNewbiesConfig newbiesConfig = LogicSingleton<PlayerDataManager>.GetInstance().GetNewbiesConfig();
                if (newbiesConfig != null)
                {
                    // Creates the account if it is missing, so user_id can be written.
                    if (newbiesConfig.newbie_profile.account == null)
                    {
                        newbiesConfig.newbie_profile.account = new PBUserAccount();
                    }
                    
                    newbiesConfig.newbie_profile.account.user_id = BIHelper.DeviceIdentifier;

                    PlayerDataManager.SavePlayerProfile(newbiesConfig.newbie_profile);
                    PlayerPrefs.DeleteKey("playerdata_version");
                    oldPlayerData = newbiesConfig.newbie_profile;
                }
            }

            PerformanceHelper.Begin("login");
            // Also kept in a field so LoadMetaGameLogin can release the same instance the caller
            // is waiting on.
            var yieldFirstScene = _firstSceneYield = new LoadFirstSceneYield();

            // 先检查是否可以登录成功，不成功会在函数里面重连
            PerformanceHelper.Begin("proLoginCheckcount");
            // The requests are chained: user data is fetched only inside the account-check
            // callback, and LoadMetaGameLogin runs only inside the user-data callback.
            NetworkModule.Instance.ReqCheckAccount(2, BIHelper.UserId, () =>
            {
                // 检查playerdata的版本号
                PerformanceHelper.End("proLoginCheckcount");
                PerformanceHelper.Begin("proGetPlayerData");
                NetworkModule.Instance.ReqGetUserData(BIHelper.StrLocalVersion, BIHelper.DeviceIdentifier, BIHelper.DeviceIdentifier, BIHelper.DeviceModel, BIHelper.DeviceOS, BIHelper.DevicePlatform, BIHelper.Channel, (result2) =>
                {
                    PerformanceHelper.End("proGetPlayerData");
                    PBGetUserAccountResponse accountResp = result2.DeserializeReceiveData<PBGetUserAccountResponse>();
                    // If the response does not deserialize, the profile and BI steps are skipped,
                    // but LoadMetaGameLogin below still runs.
                    if (accountResp != null)
                    {
                        // Versions compare component by component as numbers, so "1.0.10" sorts
                        // above "1.0.9"; the server copy wins only when its version is greater.
                        string playerdataVersion = PlayerPrefs.GetString("playerdata_version", "1.0.1");
                        // When both versions are equal, for example "1.0.3" and "1.0.3", the
                        // compare returns 0, so the server profile is not saved and the local
                        // branch runs.
                        if (CompareVersion(accountResp.local_version, playerdataVersion) > 0)
                        {
                            PlayerPrefs.SetString("playerdata_version", accountResp.local_version);
                            PlayerDataManager.SavePlayerProfile(accountResp.player_data);
                        }
                        else if (oldPlayerData != null)
                        {
                            // Only the account fields are copied from the server into the local
                            // profile; the rest of the local data is kept and then pushed with
                            // force set.
                            oldPlayerData.account.user_id = accountResp.player_data.account.user_id;
                            oldPlayerData.account.sdk_user_id = accountResp.player_data.account.sdk_user_id;
                            oldPlayerData.account.user_name = accountResp.player_data.account.user_name;
                            oldPlayerData.account.sdk_user_name = accountResp.player_data.account.sdk_user_name;
                            oldPlayerData.account.firstLoginTime = accountResp.player_data.account.firstLoginTime;
                            oldPlayerData.account.lastLoginTime = accountResp.player_data.account.lastLoginTime;
                            oldPlayerData.account.loginTotalDays = accountResp.player_data.account.loginTotalDays;
                            PlayerDataManager.SavePlayerProfile(oldPlayerData);
                            
                            //会过的数据与当前版本不符 需要重新覆盖后台数据
                            UploadPlayerData(true);
                        }

                        // A new player gets a register event and then the login event; everyone
                        // else gets only the login event.
                        if(accountResp.b_new_player)
                        {
                            MonoBehaviourSingleton<BIManager>.instance.LogRegister();
                        }
                        MonoBehaviourSingleton<BIManager>.instance.LogLogin(BIHelper.Channel);
                    }

                    // Runs whether or not the response deserialized.
                    LoadMetaGameLogin();
                });
            });
            return yieldFirstScene;
        }

        /// <summary>
        /// Set by LoadFirstScene; it is null if LoadMetaGameLogin is reached some other way, hence
        /// the null check.
        /// </summary>
        LoadFirstSceneYield _firstSceneYield;
        public void LoadMetaGameLogin()
        {
            // Online or offline, the first scene is on its way: LauncherGame stops waiting.
            if (_firstSceneYield != null) _firstSceneYield._keepWaiting = false;
            PerformanceHelper.End("login");
            // This turns on Update's ticking and the save paths in OnApplicationPause and
            // OnApplicationQuit.
            GameState = eGameState.GameLogic;
            // The logic singletons are initialized before the MetaGame scene load starts.
            LogicSingleton<LogicMain>.GetInstance().Init(gameObject);
            Resources.UnloadUnusedAssets();

            //注册加载完关卡的消息
            PerformanceHelper.Begin("firstload");
            // Registered before LoadScene is called, so the scene-loaded event finds this handler
            // waiting.
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(eClientEventType.E_SenceLoaded, HandleLoadMetaGameLogin);

            SceneLoadContext context = new SceneLoadContext();
            // The Login launch type marks a fresh login; the way back from a level passes Back
            // instead.
            context.Set<string, CharacterManager.EInitType>("launch_type", CharacterManager.EInitType.Login);
            MonoBehaviourSingleton<SceneLoaderManager>.instance.LoadScene("MetaGame", true, context);
            MonoBehaviourSingleton<LevelManager>.instance.PreLoadNextLevel();
        }

        private void HandleLoadMetaGameLogin(ClientEvent evt)
        {
            PerformanceHelper.End("firstload");
            StartCoroutine(HandleLoadMetaGameLoginAsync());
        }

        private IEnumerator HandleLoadMetaGameLoginAsync()
        {
            yield return MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("LoadingCloud");
            // Removed after LoadingCloud opens, so later MetaGame loads do not rerun login;
            // returning from a level registers its own handler.
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(eClientEventType.E_SenceLoaded, HandleLoadMetaGameLogin, true);
            // The loading screens close only after the whole login has finished, so they cover
            // GameView while it opens.
            yield return StartCoroutine(Login());

            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("MetaGameLoading");
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("LoadingCloud");
        }

        public IEnumerator Login()
        {
            // A second call made during a login returns at once, without waiting for the first
            // one.
            if (_isLogin)
                yield break;

            _isLogin = true;

            yield return StartCoroutine(LoginAsync());
        }

        private IEnumerator LoginAsync()
        {
            yield return MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("GameView");
            // The task tips that conversations and bubbles pop live over the town's UI from here on.
            LogicSingleton<UIPanelManager>.GetInstance().PreLoadUIPanel("TaskTipUIPanel");
            MonoBehaviourSingleton<UIManager>.instance.CloseUI("Login");

            LuaFramework.Util.PlayEffSound("enter_game");

            // If an auto-running task starts, login waits on YieldLogin until it is released;
            // otherwise GameView's PlayAllCloseAnim runs at once.
            bool isExecuteTask = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.CheckAutoRunningTask();
            if (isExecuteTask == false)
            {
                MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim();
            }
            else
            {
                // Kept in a static property so code outside this coroutine can release it, and set
                // back to null once released.
                YieldLogin = new LoginYield();
                yield return YieldLogin;
                YieldLogin = null;
            }

            // E_Map_EnterGame is pushed only after any task wait has ended.
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Map_EnterGame, true, 0f);

            LuaFramework.Util.PlayBgMusic("meta_background_music");
            // Cleared only after the whole sequence, so Login can run again.
            _isLogin = false;
        }

        public void EnterLevel(bool retry = false)
        {
            if (_isEnterLevel)
                return;
            int curLevelidx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            PBLevelSetup setup = MonoBehaviourSingleton<LevelManager>.GetInstance().GetLevelSetup(curLevelidx);
            // If the level setup or the level file is missing, nothing happens: no heart is spent
            // and the guard flag stays unset.
            if (setup != null)
            {
                PBLevelSetting level = MonoBehaviourSingleton<LevelManager>.instance.GetLevelFile(setup.level_file);
                if (level != null)
                {
                    MonoBehaviourSingleton<BIManager>.instance.LogCostLives(1, 2, 10, 0, curLevelidx);
                    // One heart is taken before loading; ExitLevel gives it back if the level is
                    // cancelled.
                    LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Heart, -1, eBITokenActionSource.StartLevel);
                    _isEnterLevel = true;
                    StartCoroutine(WaitEnterLevel(curLevelidx, level, retry));
                }
            }
        }

        private IEnumerator WaitEnterLevel(int curLevelidx, PBLevelSetting level, bool retry)
        {
            var loading = MonoBehaviourSingleton<UIManager>.instance.GetUI<UILoading>("LevelLoading");
            // On a retry the shrink loading UI is opened again; a first entry plays the go-level
            // animation on LevelLoading and switches to match music.
            if (retry)
            {
                yield return MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelLoading", "LevelLoading_shrink");
            }
            else
            {
                yield return loading.PlayAnimationAsync("LevelLoading_golevel", null);
                LuaFramework.Util.PlayBgMusic("match_background_music");
            }
            
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("LevelPreview");

            PerformanceHelper.Begin("enterlevel");
            // Only a first entry from the map closes GameView, unloads the map and clears the map
            // managers; a retry comes from a level, where these were cleared on the first entry.
            if (!retry)
            {
                MonoBehaviourSingleton<UIManager>.instance.CloseUI("GameView");

                yield return MonoBehaviourSingleton<MapManager>.instance.UnLoadMap();
                MonoBehaviourSingleton<NavigationPointManager>.instance.Clear();
                MonoBehaviourSingleton<CharacterManager>.instance.Clear();
                MonoBehaviourSingleton<BuildingManager>.instance.Clear();
                MonoBehaviourSingleton<MapResLoadManager>.instance.UnloadUnusedAssets();
            }
            SingletonBase<Match3PlayData>.GetInstance().CurLevelIndex = curLevelidx;
            SingletonBase<Match3PlayData>.GetInstance().SetLevelData(level);

            // Read again from player data and used for the BI event and the play counters below.
            int curLevelIdx = 1;
            if (LogicSingleton<PlayerLogic>.GetInstance() != null)
                curLevelIdx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;

            var ubs = SingletonBase<Match3PlayData>.GetInstance().UseBoosters;
            // A missing or short booster array counts the missing slots as unused: a length-2
            // array gives its two flags, and false for the third.
            bool useBooster1 = (ubs == null || ubs.Length < 1) ? false : ubs[0];
            bool useBooster2 = (ubs == null || ubs.Length < 2) ? false : ubs[1];
            bool useBooster3 = (ubs == null || ubs.Length < 3) ? false : ubs[2];
            MonoBehaviourSingleton<BIManager>.instance.LogLevelBegin(curLevelIdx, useBooster1 ? 1 : 0, useBooster2 ? 1 : 0, useBooster3 ? 1 : 0);
            
            // Per-level play counter: the third entry of level 5 moves level_play_5 from 2 to 3.
            // level_last_play tells ExitLevel which counter to read.
            string levelPlayKey = string.Format("level_play_{0}", curLevelIdx);
            int times = PlayerPrefs.GetInt(levelPlayKey, 0);
            PlayerPrefs.SetInt(levelPlayKey, times + 1);
            PlayerPrefs.SetInt("level_last_play", curLevelIdx);

            // Set before the scene loads; OnLevelLoadEnd clears it so it fires only once.
            Match3Game.LoadEnd = OnLevelLoadEnd;
            var t0 = Time.realtimeSinceStartup;
            AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(GameViewUtils.GameSceneName);
            // This coroutine ends with the scene load; _isEnterLevel stays set until
            // ProcessLevelLoadEnd.
            yield return async;
        }

        private void OnLevelLoadEnd()
        {
            Match3Game.LoadEnd = null;
            
            PerformanceHelper.End("enterlevel");
            StartCoroutine(ProcessLevelLoadEnd());
        }

        private IEnumerator ProcessLevelLoadEnd()
        {
            var loading = MonoBehaviourSingleton<UIManager>.instance.GetUI<UILoading>("LevelLoading");
            yield return loading.PlayAnimationAsync("LevelLoading_expand", null);
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("LevelLoading");

            // Released only after the expand animation has played and LevelLoading has closed.
            _isEnterLevel = false;
        }

        //退出关卡
        public void ExitLevel(string fromUIName, bool retry = false)
        {
            // These result values are read before any level state below is changed.
            var steps = LevelController.Inst.AddSteps;
            var stars = LevelController.Inst.AwardStars;
            var score = LevelController.Inst.Level.Score.coinCount;
            // A level that is not active counts as Cancel. An active one is Succeed if passed;
            // otherwise it is Failed, and EndLevelTime is stamped now.
            eLevelState levelState = eLevelState.Cancel;
            LevelState = false;

            if (LevelController.Inst.IsActived)
            {
                if (LevelController.Inst.IsPassed)
                {
                    LevelState = true;
                    levelState = eLevelState.Succeed;
                }
                else
                {
                    LevelController.Inst.EndLevelTime = Time.realtimeSinceStartup;
                    levelState = eLevelState.Failed;
                }
            }

            int leftSteps = 0;
            // A success reports FinishLeftSteps; a fail or cancel reports the goal's LeftSteps.
            if (levelState == eLevelState.Succeed)
            {
                leftSteps = LevelController.Inst.FinishLeftSteps;
            }
            else
            {
                leftSteps = LevelController.Inst.Level.LevelGoal.LeftSteps;
            }

            //回滚背包配置
            if (levelState == eLevelState.Cancel)
            {
                // On cancel, each entry in BoostersProducts returns one booster, and the heart
                // spent in EnterLevel is refunded.
                var backpackBoosters = SingletonBase<Match3PlayData>.GetInstance().BoostersProducts;
                for (int i = 0; i < backpackBoosters.Count; i++)
                {
                    //回滚购买数量 假设逻辑 先买先用 后进先出
                    LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddBooster(backpackBoosters[i].id, 1, true);
                }

                LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Heart, 1, eBITokenActionSource.CancelLevel);
            }
            
            float s = LevelController.Inst.StartLevelTime;
            float e = LevelController.Inst.EndLevelTime;
            uint seed = LevelController.Inst.Random.Seed; 

            // Reads the level and play count that WaitEnterLevel wrote; each defaults to 1 when
            // missing.
            int lastLevelIdx = PlayerPrefs.GetInt("level_last_play", 1);
            var levelPlayKey = string.Format("level_play_{0}", lastLevelIdx);
            int times = PlayerPrefs.GetInt(levelPlayKey, 1);

            // Duration is rounded up: a start of 10.0 and an end of 71.2 give CeilToInt(61.2) =
            // 62. The level state goes in as its int value.
            MonoBehaviourSingleton<BIManager>.instance.LogLevelFinish(
                lastLevelIdx, seed, times, stars, score, leftSteps, steps, 
                LevelController.Inst.FrontBoosters, LevelController.Inst.LevelBoosters,
                LevelController.Inst.AddBoosters, Mathf.CeilToInt(e - s), (int)levelState);

            // The upload itself happens on the next Update in GameLogic state.
            NeedUploadPlayerData = true;
            if (retry)
            {
                // A retry goes straight back into EnterLevel, which spends another heart, or does
                // nothing if _isEnterLevel is still set.
                EnterLevel(retry);
            }
            else
            {
                PerformanceHelper.Begin("exitlevel");
                StartCoroutine(WaitLoadMetaGame(fromUIName));
            }
        }

        private IEnumerator WaitLoadMetaGame(string fromUIName)
        {
            if (!string.IsNullOrEmpty(fromUIName))
            {
                // Waits for the calling UI to close before the shrink cover opens.
                yield return MonoBehaviourSingleton<UIManager>.instance.CloseUI(fromUIName);
            }

            Resources.UnloadUnusedAssets();
            yield return MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelLoading", "LevelLoading_shrink");
            // The level is unloaded only once the loading cover is fully shown.
            MonoBehaviourSingleton<LevelManager>.instance.UnloadLevel();

            //缩放动画播放完成后，加载MetaGame场景
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(eClientEventType.E_SenceLoaded, HandleLoadGameExitLevel);
            SceneLoadContext context = new SceneLoadContext();
            context.Set<string, CharacterManager.EInitType>("launch_type", CharacterManager.EInitType.Back);
            var loader = MonoBehaviourSingleton<SceneLoaderManager>.instance.LoadScene("MetaGame", true, context);
            var levelId = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            MonoBehaviourSingleton<LevelManager>.instance.PreLoadNextLevel();
            levelId = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            yield return loader;
            // The task tutorial starts only after a passed level that leaves current_level_no at
            // 2. Its sheet is looked up by the TeachTask name; if no sheet is found, there is no
            // tutorial.
            if (LevelState && LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no == 2)
            {
                PBTutorial setup = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetSSheetById<PBTutorial>(eTutorialState.TeachTask.ToString());
                if (setup != null)
                {
                    CameraController.GetInstance().LockCamera(true);
                    TutorialState = eTutorialState.TeachTask;
                    MonoBehaviourSingleton<TutorialManager>.GetInstance().StartTutorial(setup);
                }
            }
            LuaFramework.Util.PlayBgMusic("meta_background_music");
        }

        private void HandleLoadGameExitLevel(ClientEvent evt)
        {
            PerformanceHelper.End("exitlevel");
            // The handler is removed one frame later by UnRegisterEnterGameHandle, not inside this
            // call.
            StartCoroutine(UnRegisterEnterGameHandle());
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Map_EnterGame, true, 0f);

            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("GameView");

            var loading = MonoBehaviourSingleton<UIManager>.instance.GetUI<UILoading>("LevelLoading");
            if (loading != null)
            {
                loading.PlayAnimation("LevelLoading_expand", () =>
                {
                    MonoBehaviourSingleton<UIManager>.instance.CloseUI("LevelLoading");
                });
            }

            MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim();

            // Rank data is fetched only when logged in and past level 2.
            if (NetworkModule.Instance.IsLoggedIn() && LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no > 2)
            {
                UIRankChangePanel.GetNewRankData();
            }
        }

        private IEnumerator UnRegisterEnterGameHandle()
        {
            yield return null;
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(eClientEventType.E_SenceLoaded, HandleLoadGameExitLevel, true);
        }

        /// <summary>
        /// Returns false only when there is no local profile; true means the request was sent, not
        /// that it succeeded. A reply stores save_version as playerdata_version, which
        /// LoadFirstScene compares with the server version on the next start.
        /// </summary>
        public bool UploadPlayerData(bool force)
        {
            PBPlayerProfile playerData1 = PlayerDataManager.GetPlayerProfile();
            if (playerData1 == null)
                return false;

            PerformanceHelper.Begin("proSavePlayer");
            NetworkModule.Instance.ReqUploadPlayerData(playerData1, force, (result) =>
            {
                PerformanceHelper.End("proSavePlayer");
                //上传playerdata
                var response = result.DeserializeReceiveData<PBSavePlayerDataResponse>();
                if (response != null)
                {
                    //保存本地的playerdata版本号到手机
                    PlayerPrefs.SetString("playerdata_version", response.save_version);
                }
            });
            return true;
        }

        /// <summary>
        /// Compares dot-separated versions part by part and returns the first non-zero result, so
        /// only its sign matters. Missing parts count as "0" ("1.2" equals "1.2.0") and null counts
        /// as empty. A part that does not parse in either string falls back to string.Compare. For
        /// example, "1.0.9" against "1.0.10" compares 9 with 10 and returns a negative value.
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            string[] pa = (a ?? "").Split('.');
            string[] pb = (b ?? "").Split('.');
            int n = Math.Max(pa.Length, pb.Length);
            for (int i = 0; i < n; i++)
            {
                string sa = i < pa.Length ? pa[i] : "0";
                string sb = i < pb.Length ? pb[i] : "0";
                int ia, ib;
                int c = (int.TryParse(sa, out ia) && int.TryParse(sb, out ib)) ? ia.CompareTo(ib) : string.Compare(sa, sb);
                if (c != 0)
                    return c;
            }
            return 0;
        }
    }
}
