using System;
using System.IO;
using System.Linq;
using System.Text;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests
    {
        const string Hud = "Canvas/Canvas0/GameView/Anchor_TopLeft/";
        static PlayerBalanceLogic Balance => LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic;
        static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

        // Clicks the control at path once it is shown and usable, then waits for done.
        static void Click(string path, Func<bool> done)
        {
            Assert.True(Host.Program.Run(() => GameObject.Find(path)?.GetComponent<Selectable>()?.IsInteractable() == true, 600), path);
            UnityEngine.EventSystems.PointerInput.Click(GameObject.Find(path));
            Assert.True(Host.Program.Run(done, 3000), path);
        }

        static void InTown(Action<PBPlayerProfile> player, Action play)
        {
            try
            {
                TownTests.EnterTown(p => { p.account.user_id = "player-tests"; player(p); });
                Assert.True(Host.Program.Run(() => Host.Scenes.AtTown() && Text(Hud + "image_power/Timer") != "", 600));
                play();
            }
            finally
            {
                TownTests.LeaveTown();
            }
        }

        // A start against the servers' stand-in (in its own data folder, with the given device id and, when given,
        // the server's stored copy of the account) up to the town; returns the stand-in and its account file.
        static Servers.GameServers Start(string device, Servers.ServerAccount stored, out string accountFile)
        {
            Headless.Reset();
            var dir = Path.Combine(AppContext.BaseDirectory, "player-" + device);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(Path.Combine(dir, "server", "accounts"));
            // The game takes the device's id once per process.
            var id = SelbeRix.BI.BIHelper.DeviceIdentifier is { Length: > 0 } taken ? taken : device;
            File.WriteAllText(Path.Combine(dir, "device_id"), id);
            accountFile = Path.Combine(dir, "server", "accounts", Convert.ToHexString(Encoding.UTF8.GetBytes(id)) + ".bin");
            if (stored != null)
            {
                stored.id = id;
                using (var f = File.Create(accountFile)) ProtoBuf.Serializer.Serialize(f, stored);
            }
            // The expansion file's download tries count per process: each start gets its own.
            typeof(DownloadOBB).GetField("s_retryTimes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
            var server = Host.Program.Start(dir, true, NetworkTests.FreePort());
            Assert.True(Host.Program.Run(Host.Scenes.AtTown, 3000));
            return server;
        }

        static Servers.ServerAccount Stored(string file)
        {
            using var f = File.OpenRead(file);
            return ProtoBuf.Serializer.Deserialize<Servers.ServerAccount>(f);
        }

        // Frames until done, for at most 20 s: the servers' stand-in answers on its own threads.
        static bool Until(Func<bool> done) => System.Threading.SpinWait.SpinUntil(() => { Headless.Step(); return done(); }, 20000);

        static int StoredCoins(string file) => File.Exists(file) ? Stored(file).profile?.balance?.gold_coin ?? -1 : -1;

        // The server holds these coins and the device knows the version the server gave them.
        static bool Uploaded(string file, int coins) => StoredCoins(file) == coins && PlayerPrefs.GetString("playerdata_version") == Stored(file).version;

        // The profile is kept in player_profile.xml and .bak and goes to the server when the game is paused, changed and quit.
        [Fact]
        public void ProfileIsSavedAndUploadedOnPauseChangeAndQuit()
        {
            Servers.GameServers server = null;
            try
            {
                server = Start("profile-device", null, out var account);
                Assert.True(Until(() => Uploaded(account, Balance.GetMoney(ECurrencyXType.Currency_Coin))));
                int coins = Balance.GetMoney(ECurrencyXType.Currency_Coin);

                Balance.AddMoney(ECurrencyXType.Currency_Coin, 77, SelbeRix.BI.eBITokenActionSource.Auto);
                Headless.Pause(true);
                Assert.True(Until(() => Uploaded(account, coins + 77)));
                foreach (var file in new[] { PlayerDataManager.PlayerProfileFilePath, PlayerDataManager.PlayerProfileABFilePath })
                    Assert.Equal(coins + 77, ProtoBufUtility.LoadPbFromXmlFile<PBPlayerProfile>(file).balance.gold_coin);

                // A level's end or a finished quest flags the change; the next frame saves and uploads it.
                Balance.AddMoney(ECurrencyXType.Currency_Coin, 3, SelbeRix.BI.eBITokenActionSource.Auto);
                GameManager.instance.NeedUploadPlayerData = true;
                Assert.True(Until(() => Uploaded(account, coins + 80)));

                Balance.AddMoney(ECurrencyXType.Currency_Coin, 20, SelbeRix.BI.eBITokenActionSource.Auto);
                Application.Quit();
                Assert.True(Until(() => StoredCoins(account) == coins + 100));
            }
            finally
            {
                server?.Stop();
                TownTests.LeaveTown();
            }
        }

        // Out of hearts, the HUD's add button opens BuyLives; buying spends the coins and fills the hearts.
        [Fact]
        public void BuyLivesTradesCoinsForHearts()
        {
            InTown(p => { p.balance.heart = 0; p.balance.gold_coin = 1000; }, () =>
            {
                var config = GameConfigManager.instance.GetXmlByName<PBGameConfig>("game_config");
                Click(Hud + "image_power/add", () => UIManager.instance.IsShow("BuyLives"));
                Assert.Equal(config.buy_lives_cost.ToString(), Text("Canvas/Canvas2/BuyLives/bg/btn/text/gold"));
                Click("Canvas/Canvas2/BuyLives/bg/btn", () => !UIManager.instance.IsShow("BuyLives"));
                Assert.False(LuaFramework.PlayerDataProxy.JudgeGold(1000, true));
                Assert.Equal(1000 - (int)config.buy_lives_cost, Balance.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal((int)config.buy_lives_once, Balance.GetMoney(ECurrencyXType.Currency_Heart));
                Assert.Equal(config.buy_lives_once.ToString(), Text(Hud + "image_power/Num"));
            });
        }

        // The preview's booster button, with none owned, opens BuyBoosters; buying spends its price and grants the booster.
        [Fact]
        public void BuyBoostersTradesCoinsForABooster()
        {
            InTown(p => p.balance.gold_coin = 1000, () =>
            {
                var product = BoostersConfigManager.Instance.GetFrontProducts()[0];
                Click("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3", () => GameObject.Find("Canvas/Canvas2/LevelPreview/bg/BtnProps1") != null);
                Click("Canvas/Canvas2/LevelPreview/bg/BtnProps1", () => UIManager.instance.IsShow("BuyBoosters") && Text("Canvas/Canvas2/BuyBoosters/bg/btn/text/gold") != "");
                Assert.Equal(product.name, Text("Canvas/Canvas2/BuyBoosters/bg/title"));
                Click("Canvas/Canvas2/BuyBoosters/bg/btn", () => !UIManager.instance.IsShow("BuyBoosters"));
                Assert.Equal(1000 - product.price, Balance.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal(product.bind_count, LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity(product.id));
                Assert.True(product.bind_count > 0);
            });
        }

        // The story's Name task opens the name panel: a name holding a banned word can't be confirmed; a clean one names the player.
        [Fact]
        public void NameEntryRefusesBannedWordsAndNamesThePlayer()
        {
            InTown(_ => { }, () =>
            {
                const string panel = "Canvas/Canvas2/p_namePanel/panel/";
                var task = new BehaviorDesigner.Runtime.Tasks.Name { _type = UIName.ENameType.PlayerName };
                task.OnStartAction();
                Assert.True(Host.Program.Run(() => UIManager.instance.IsShow("p_namePanel"), 300));
                var input = GameObject.Find(panel + "input").GetComponent<InputField>();
                var confirm = GameObject.Find(panel + "confirm").GetComponent<Button>();
                input.text = "Bullshitter";
                Assert.False(confirm.interactable);
                Assert.NotNull(GameObject.Find(panel + "illegal"));
                input.text = "Alice";
                Assert.True(confirm.interactable);
                Assert.Null(GameObject.Find(panel + "illegal"));
                Click(panel + "confirm", () => !UIManager.instance.IsShow("p_namePanel"));
                Assert.Equal("Alice", LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name);
                Assert.True(Host.Program.Run(() => task.OnUpdateAction() == BehaviorDesigner.Runtime.Tasks.TaskStatus.Success, 30));
            });
        }

        // GameView's settings button opens Setting (the player's UID); its support and data-transfer buttons open DataTransfer's two notices.
        [Fact]
        public void SettingOpensDataTransfer()
        {
            InTown(p => p.account.user_id = "player-uid123", () =>
            {
                const string setting = "Canvas/Canvas2/Setting/bg/", transfer = "Canvas/Canvas2/DataTransfer/bg/";
                Click("Canvas/Canvas0/GameView/Anchor_TopRight/btn_settings", () => UIManager.instance.IsShow("Setting"));
                Assert.Equal("UID:uid123", Text(setting + "uid_bg/uid"));
                Click(setting + "support_btn", () => UIManager.instance.IsShow("DataTransfer"));
                Assert.Equal("v " + AppManifest.GetInstance().GetFormatedVersion(), Text(transfer + "version"));
                Assert.NotNull(GameObject.Find(transfer + "panel2"));
                Assert.Null(GameObject.Find(transfer + "panel1"));
                Click(transfer + "close_btn", () => !UIManager.instance.IsShow("DataTransfer"));
                Click(setting + "datatransfer_btn", () => UIManager.instance.IsShow("DataTransfer"));
                Assert.NotNull(GameObject.Find(transfer + "panel1"));
                Click(transfer + "ok_btn", () => !UIManager.instance.IsShow("DataTransfer"));
                Click(setting + "close_btn", () => !UIManager.instance.IsShow("Setting"));
            });
        }

        // The town plays its music and the panels their sounds through LuaFramework.Util; Setting's toggles pause them.
        [Fact]
        public void TownMusicAndSoundsPlayUntilSettingPausesThem()
        {
            InTown(_ => { }, () =>
            {
                AudioSource Playing(string clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(a => a.isPlaying && a.clip.name.StartsWith("_t_" + clip));
                Assert.True(Host.Program.Run(() => Playing("meta_background_music") != null, 300));
                var music = Playing("meta_background_music");
                Click("Canvas/Canvas0/GameView/Anchor_TopRight/btn_settings", () => UIManager.instance.IsShow("Setting") && Playing("panel_open") != null);
                Click("Canvas/Canvas2/Setting/bg/music_toggle", () => !music.isPlaying);
                Assert.True(LuaFramework.Util.IsBgMusicPaused());
                Click("Canvas/Canvas2/Setting/bg/sound_toggle", () => LuaFramework.Util.IsEffAudioPaused());
                EffAudioManager.GetInstance().CreateEffAudio("panel_close");
                Click("Canvas/Canvas2/Setting/bg/close_btn", () => !UIManager.instance.IsShow("Setting"));
                Assert.Null(Playing("panel_close"));
                LuaFramework.Util.UnPauseBgAudio();
                LuaFramework.Util.UnPauseEffAudio();
                Assert.True(music.isPlaying);
                BgAudioManager.GetInstance().GradualStopBgAudio();
                Assert.True(Host.Program.Run(() => !music.isPlaying, 300));
            });
        }

        // The story's tasks open their panels: the offer letter (opened, stamped, closed, thanked), the ringing phone, a popup and the community panel.
        [Fact]
        public void StoryTasksOpenTheOfferRingingPopupAndFocusPanels()
        {
            InTown(_ => { }, () =>
            {
                const string o = "Canvas/Canvas2/p_offerPanel/", p = "Canvas/Canvas2/p_popupPanel/panel/";
                var done = BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
                var node = CharacterManager.instance.GetCharacterNode(101);
                var offer = new BehaviorDesigner.Runtime.Tasks.SendOffer { _node = node, _type = UIOffer.EOfferType.ForJob };
                offer.OnStartAction();
                Click(o + "envelope/open", () => GameObject.Find(o + "content") != null);
                Assert.Equal(node.m_CharName ?? "", Text(o + "content/name"));
                Assert.Equal("Job", Text(o + "content/tips"));
                Assert.Null(GameObject.Find(o + "content/resident_head"));
                Click(o + "content/start_stamp", () => true);
                Click(o + "content/close_envelope", () => true);
                Click(o + "thanks/close", () => offer.OnUpdateAction() == done && !UIManager.instance.IsShow("p_offerPanel"));

                new BehaviorDesigner.Runtime.Tasks.Ringing { _start = true, _type = UIRinging.ERingingType.Screen, _characterId = 101 }.OnStartAction();
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Canvas2/p_ringingPanel/screen") != null, 300));
                new BehaviorDesigner.Runtime.Tasks.Ringing { _start = false, _characterId = 101 }.OnStartAction();
                Assert.True(Host.Program.Run(() => !UIManager.instance.IsShow("p_ringingPanel"), 300));

                var popup = new BehaviorDesigner.Runtime.Tasks.PopupUI { type = BehaviorDesigner.Runtime.Tasks.PopupUI.Type.NewResident, texName = "arts/ui/popup/resident", title = "A new resident" };
                popup.OnStartAction();
                Assert.True(Host.Program.Run(() => GameObject.Find(p + "tips")?.GetComponent<Text>().text == "A new resident", 300));
                Click(p + "close", () => popup.OnUpdateAction() == done && !UIManager.instance.IsShow("p_popupPanel"));

                new BehaviorDesigner.Runtime.Tasks.GameEnd().OnStartAction();
                Click("Canvas/Canvas2/p_focusPanel/bg/join", () => !UIManager.instance.IsShow("p_focusPanel"));
                Assert.Contains(Application.openedUrls, u => u.Contains("facebook"));
            });
        }

        // The town hall's tip (p_townHallPanel, opened with the town panels at start) opens the resident list on the new resident's page; seeing it clears "new".
        [Fact]
        public void TownHallTipOpensTheResidentListAtTheNewResident()
        {
            InTown(p => p.evt_datas.Add(new PBPlayerEventData { evt_type = EPlayerEventType.PE_NewCharacter, int_param1 = 101 }), () =>
            {
                const string r = "Canvas/Canvas1/p_townHallPanel/";
                MonoBehaviourSingleton<ResourcePreloadManager>.instance.PreloadOnGameInitialize();
                Assert.True(Host.Program.Run(() => UIManager.instance.IsShow("p_townHallPanel"), 300));
                Assert.True(LuaFramework.PlayerDataProxy.HasNewCharacter());
                UIManager.instance.GetUI<UIResident>("p_townHallPanel").OpenTips();
                Click(r + "tips", () => Text(r + "resident/page") == "1/1" && !LuaFramework.PlayerDataProxy.HasNewCharacter());
                Assert.Equal(CharacterManager.instance.GetCharacterNode(101).m_Title ?? "", Text(r + "resident/details/title"));
                Assert.NotNull(GameObject.Find(r + "resident/list/content/item(Clone)/Btn"));
                Click(r + "resident/close", () => GameObject.Find(r + "resident") == null);
            });
        }

        // The story's permit task opens the permit: signed on its pad and confirmed, it is stamped with today's date; its close ends
        // the task, with the permit kept in the profile and the signature saved.
        [Fact]
        public void PermitIsSignedStampedAndKept()
        {
            var png = AssetPathDefine.ArchivesPath + "/signature/1.png";
            InTown(_ => { }, () =>
            {
                const string sign = "Canvas/Canvas2/p_permitPanel/sign/", permit = "Canvas/Canvas2/p_permitPanel/permit/";
                var task = new BehaviorDesigner.Runtime.Tasks.ConstructionPermit { PermitId = 1 };
                task.OnStartAction();
                Assert.True(Host.Program.Run(() => UIManager.instance.IsShow("p_permitPanel"), 300));
                // The reel comes in by its opening clip; its button opens the pad.
                Click("Canvas/Canvas2/p_permitPanel/reel/open", () => GameObject.Find("Canvas/Canvas2/p_permitPanel/reel") == null);
                Assert.True(Host.Program.Run(() => GameObject.Find(sign + "scroll/content/pad") != null, 30));
                Assert.Equal("Square", Text(sign + "title"));
                Assert.False(GameObject.Find(sign + "confirm").GetComponent<Button>().interactable);
                QuestTests.SignPermit();
                Click(sign + "confirm", () => GameObject.Find(permit + "close") != null);
                Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), Text(permit + "date"));
                Click(permit + "close", () => task.OnUpdateAction() == BehaviorDesigner.Runtime.Tasks.TaskStatus.Success);
                Assert.NotNull(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetPermitData(1));
                Assert.True(File.Exists(png));
            });
            File.Delete(png);
        }

        // ---- the rules they rest on

        // Lives refill one per lives_cd_seconds since lives_cd_timepoint, up to max_lives; a refill keeps the leftover seconds.
        [Theory]
        [InlineData(1, 600, 1, 1200)]
        [InlineData(2, 2 * 1800 + 600, 4, 1200)]
        [InlineData(4, 3 * 1800, 5, 0)]
        public void LivesRefillOnTheirTimerUpToMaxLives(int hearts, int secondsAgo, int expected, int secondsLeft)
        {
            InTown(p => { p.balance.heart = hearts; p.balance.lives_cd_timepoint = DateTime.Now.ToFileTime() / 10000000L - secondsAgo; }, () =>
            {
                Assert.Equal(expected, Balance.GetMoney(ECurrencyXType.Currency_Heart));
                Assert.Equal(expected.ToString(), Text(Hud + "image_power/Num"));
                if (secondsLeft == 0)
                    Assert.Equal("FULL", Text(Hud + "image_power/Timer"));
                else
                    Assert.InRange(Balance.LeftSecondsToUpdateLives, secondsLeft - 5, secondsLeft);
            });
        }

        // At login the server's copy replaces the local profile only when its version sorts above the one last saved here;
        // otherwise the local profile stays and is uploaded over the server's.
        [Theory]
        [InlineData("1.0.1.00000004", 500)]
        [InlineData("1.0.1.00000005", 777)]
        [InlineData("1.0.1.4", 500)]
        public void LoginTakesTheServersCopyOnlyWhenItIsNewer(string localVersion, int coins)
        {
            Servers.GameServers server = null;
            try
            {
                AppManifest.GetInstance().LoadInfo();
                var local = ProtoBuf.Serializer.DeepClone(LogicSingleton<PlayerDataManager>.GetInstance().GetNewbiesConfig().newbie_profile);
                local.account.user_id = "choice-device";
                local.balance.gold_coin = 777;
                PlayerDataManager.SavePlayerProfile(local);
                PlayerPrefs.SetString("playerdata_version", localVersion);
                var onServer = ProtoBuf.Serializer.DeepClone(local);
                onServer.balance.gold_coin = 500;
                server = Start("choice-device", new Servers.ServerAccount { profile = onServer, version = "1.0.1.00000005", save_seq = 5 }, out var account);
                Assert.Equal(coins, Balance.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal(coins, PlayerDataManager.GetPlayerProfile().balance.gold_coin);
                Assert.True(Until(() => StoredCoins(account) == coins));
            }
            finally
            {
                server?.Stop();
                TownTests.LeaveTown();
            }
        }

        // The filter holds whole banned words, any case (a space is one of them); other words pass.
        [Theory]
        [InlineData("Fuck", true)]
        [InlineData("sHIT", true)]
        [InlineData("asshole", true)]
        [InlineData(" ", true)]
        [InlineData("Alice", false)]
        [InlineData("Shits", false)]
        public void IllegalCharFilterMatchesWholeBannedWordsInAnyCase(string word, bool banned)
        {
            LogicSingleton<IllegalCharFilter>.GetInstance().InitLogic();
            Assert.Equal(banned, LogicSingleton<IllegalCharFilter>.GetInstance().IsIllegalWord(word));
        }
    }
}
