/*
 * End-to-end tests that drive the headless game client against a local Servers.GameServers on a
 * free loopback port. They cover login, the mailbox and friend requests, profile ranking,
 * signature upload, analytics rotation and upload, expansion-file and resource patch downloads,
 * editor level push and pull, error reporting and request framing. Serve creates the server with
 * an empty temp store and points NetworkModule at its login and game URLs. Login then waits for
 * the account check, and each test steps frames through Headless.RunUntil or Host.Program.Run
 * until a condition holds. Process-wide state such as Headless, PlayerPrefs, the town scene,
 * DownloadOBB's statics and BIHelper's URL is reset at the start of a test and restored in its
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using SelbeRix;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Network;
using SelbeRix.UI;
using SelbeRix.Match3.Editor;
using IxneLix.Login;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The helpers are internal static, so other test classes in the assembly can call them. The
    /// tests share process-wide singletons, so each one resets what it uses instead of relying on
    /// isolation.
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// Binds a listener to port 0, reads back the port the OS assigned and releases it before
        /// returning, so the caller binds that number afresh.
        /// </summary>
        internal static int FreePort()
        {
            // Port 0 asks the OS for any unused port on the loopback address.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // LocalEndpoint carries the assigned port only after Start has bound the socket, which
            // is why Start comes first.
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        // The servers' stand-in on a free port with an empty store; NetworkModule pointed at it.
        internal static Servers.GameServers Serve() => Serve(out _);

        /// <summary>
        /// Returns the started server, which the caller must Stop. dir receives the server's store
        /// folder, a new GUID-named temp directory, so each call begins with no players, mails or
        /// files.
        /// </summary>
        internal static Servers.GameServers Serve(out string dir)
        {
            // The device the town tests use: the login's token is kept in its PlayerPrefs.
            Headless.persistentDataPath = TestFolders.Device;
            // The "N" format gives 32 hex digits without hyphens, a unique folder name per call.
            dir = Path.Combine(Path.GetTempPath(), "srv-" + Guid.NewGuid().ToString("N"));
            var server = new Servers.GameServers(dir, FreePort());
            server.Start();
            // Both endpoints share the server's base URL and differ only in the login or game
            // path. Every request made after this goes to this server until Init is called again.
            NetworkModule.Instance.Init(server.Url + "login", server.Url + "game");
            return server;
        }

        /// <summary>
        /// Runs the account check for the given name and fails the test if its callback hasn't
        /// fired within 300 frames. The tests call it repeatedly to switch which player the
        /// following requests act as.
        /// </summary>
        internal static void Login(string account)
        {
            bool done = false;
            NetworkModule.Instance.ReqCheckAccount(0, account, () => done = true);
            Assert.True(Headless.RunUntil(() => done, 300));
        }

        /// <summary>
        /// Polls get once per frame until it returns non-null and returns that value, asserting
        /// this happens within frames (600 by default). The class constraint is what allows the
        /// null test. It serves both for objects that appear in the scene and for responses filled
        /// in by callbacks.
        /// </summary>
        internal static T Until<T>(Func<T> get, int frames = 600) where T : class
        {
            T v = null;
            // The assignment inside the lambda keeps the value read on the frame that ended the
            // wait, so it is returned without calling get again.
            Assert.True(Headless.RunUntil(() => (v = get()) != null, frames));
            return v;
        }

        /// <summary>
        /// Finds the active mail cell with the given id, or null when none is active; the tests use
        /// null to detect a removed mail. Because &amp;&amp; binds tighter than ||, a null id falls
        /// through to matching any cell whose id is 32 characters long. Here those are the
        /// friend-request mails, the only ones whose ids the test didn't choose.
        /// </summary>
        static UIMailCell Cell(string id) => UnityEngine.Object.FindObjectsOfType<UIMailCell>().FirstOrDefault(c => c.gameObject.activeInHierarchy && (c.MailId == id || id == null && c.MailId.Length == 32));

        /// <summary>
        /// Two accounts send friend requests to mailplayer, and four mails are put in its store.
        /// The mailbox UI is then driven to claim, expire, accept and ignore them. The friend list
        /// and each asker's box finally show which request was accepted.
        /// </summary>
        [Fact]
        public void MailboxListsClaimsAndDeletesMailsAndAcceptsAFriendRequest()
        {
            Headless.Reset();
            var server = Serve();
            try
            {
                Login("mailplayer");
                // Each asker logs in first, so the add request goes out under that account.
                foreach (var asker in new[] { "friendone", "friendtwo" })
                {
                    Login(asker);
                    bool asked = false;
                    NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Add, new() { "mailplayer" }, r => asked = true);
                    Assert.True(Headless.RunUntil(() => asked, 300));
                }
                // Logging back in as mailplayer makes the mails and the town below belong to the
                // mail owner.
                Login("mailplayer");
                // End times are Unix seconds: now + 7200 is two hours ahead, and now - 10 has
                // already passed.
                uint now = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                server.SendMail("mailplayer", new PBMailData { mail_ID = "life", type = EMailType.MT_EnergySend, user_name = "Ann", end_time = now + 7200 });
                // A life past its end time, ahead of the gift: its cell drops it from the list, the gift still shows.
                server.SendMail("mailplayer", new PBMailData { mail_ID = "gone", type = EMailType.MT_EnergySend, user_name = "Bo", end_time = now - 10 });
                // Its item_count of 50 is what lifts the coin balance set at town entry from 100
                // to 150 when it is claimed.
                server.SendMail("mailplayer", new PBMailData { mail_ID = "gift", type = EMailType.MT_System, short_des = "coins", item = { new PBMailItem { item_ID = 33, item_count = 50 } } });
                // 'old' has expired like 'gone', but unlike it is still listed. Claiming it is
                // what reveals the expiry.
                server.SendMail("mailplayer", new PBMailData { mail_ID = "old", type = EMailType.MT_System, short_des = "late", end_time = now - 10 });

                // The starting balance of 1 heart and 100 coins is what the later claims are
                // measured against.
                TownTests.EnterTown(p => { p.account.user_id = "mailplayer"; p.current_level_no = 3; p.balance.heart = 1; p.balance.gold_coin = 100; });
                var count = Until(() => GameObject.Find("Canvas/Canvas0/GameView/Anchor_MiddleRight/Mail_Button/Count_RawImage"));
                // Six counts every mail in the box, the expired life included: four sent by the
                // server plus the two friend requests.
                Assert.Equal("6", count.GetComponentInChildren<Text>().text);
                var button = count.transform.parent.gameObject;
                PointerInput.Click(button);
                Assert.True(Headless.RunUntil(() => UIManager.instance.GetUI<UIMail>("UIMail")?.State == eUIState.Opened, 300));
                // Five cells: the expired life 'gone' gets none, and each of the other five mails
                // gets one.
                Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<UIMailCell>().Length);
                // Each request names its sender (the language table), with the mail type's icon (mail_config).
                var requests = UnityEngine.Object.FindObjectsOfType<UIMailCell>().Where(c => c.MailId.Length == 32).Select(c => c.transform.Find("Preview/Text").GetComponent<Text>().text);
                // Sorting makes the assertion independent of the order in which the cells are
                // found.
                Assert.Equal(new[] { "friendone wants to be your friend.", "friendtwo wants to be your friend." }, requests.OrderBy(t => t));
                // The type icon is set some frames after the cell appears, so up to 30 frames are
                // stepped for its sprite.
                Assert.True(Headless.RunUntil(() => Cell(null).transform.Find("Preview/Icon").GetComponent<Image>().sprite != null, 30));

                var balance = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic;
                PointerInput.Click(Cell("life").transform.Find("Common/Event").gameObject);
                // Claiming the life lifts hearts from 1 to 2, and its cell disappears once the
                // server has answered.
                Assert.True(Headless.RunUntil(() => balance.GetMoney(ECurrencyXType.Currency_Heart) == 2 && Cell("life") == null, 300));
                // A system mail shows its button once unfolded.
                PointerInput.Click(Cell("gift").transform.Find("Common/Folding").gameObject);
                PointerInput.Click(Cell("gift").transform.Find("Common/Event").gameObject);
                // 100 starting coins plus the gift's 50 gives 150.
                Assert.True(Headless.RunUntil(() => balance.GetMoney(ECurrencyXType.Currency_Coin) == 150 && Cell("gift") == null, 300));
                // A mail past its end time pays nothing: the box says so and has the server delete it.
                PointerInput.Click(Cell("old").transform.Find("Common/Folding").gameObject);
                PointerInput.Click(Cell("old").transform.Find("Common/Event").gameObject);
                // Waits for the message box rather than for the server reply; by then the cell is
                // expected to be gone already.
                Until(() => GameObject.Find("Canvas/Canvas2/MessageBox"));
                Assert.Null(Cell("old"));
                // Coins stay at 150, so the expired mail paid nothing.
                Assert.Equal(150, balance.GetMoney(ECurrencyXType.Currency_Coin));
                // One friend request accepted, the other ignored (deleted).
                PointerInput.Click(Cell(null).transform.Find("Common/Event").gameObject);
                // Accepting the first request leaves a single cell, the other request.
                Assert.True(Headless.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UIMailCell>().Length == 1, 300));
                // Event1 on the remaining request ignores it, which deletes it.
                PointerInput.Click(Cell(null).transform.Find("Common/Event1").gameObject);
                // With the box empty, the mail button itself disappears. It is looked up by name
                // because its parent path no longer holds it.
                Assert.True(Headless.RunUntil(() => Cell(null) == null && GameObject.Find(button.name) == null, 300));
                // A mail sent later turns up at the next poll, 60 s on.
                server.SendMail("mailplayer", new PBMailData { mail_ID = "news", type = EMailType.MT_System });
                // Steps the client forward past the poll interval.
                Headless.Step(1500);
                // The 1 ms sleep per frame gives the server's answer real time to arrive while
                // frames are stepped.
                Assert.True(Headless.RunUntil(() => { Thread.Sleep(1); return GameObject.Find(button.name) != null; }, 600));
                // Deletes the new mail so that mailplayer's box is empty for the check below.
                Mails(EMailOperatorType.MOT_Del, "news");

                PBFriendOperatorResponse friends = null;
                // FOT_Ask with no names fetches mailplayer's friend list.
                NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Ask, null, r => friends = r);
                // Exactly one friend is expected, the asker that was accepted. Which of the two it
                // is depends on which request cell Cell(null) found first.
                var friend = Until(() => friends).friend_datas.db_data.Single().friend.Single().user_id;
                Assert.Empty(Mails(EMailOperatorType.MOT_Ask).mail_data);
                Login(friend);
                // The accepted asker receives exactly one mail, of type MT_FriendAgreed.
                Assert.Equal(EMailType.MT_FriendAgreed, Mails(EMailOperatorType.MOT_Ask).mail_data.Single().type);
                // Whichever asker was ignored receives nothing.
                Login(friend == "friendone" ? "friendtwo" : "friendone");
                Assert.Empty(Mails(EMailOperatorType.MOT_Ask).mail_data);
            }
            finally
            {
                // Stopping the server and leaving the town happen even when an assertion fails, so
                // later tests don't start inside them.
                server.Stop();
                TownTests.LeaveTown();
            }
        }

        // The expansion file's download tries and parsed config last a process: each start of a test gets its own.
        static void ForgetObbTries()
        {
            // GetField returns null if a field name no longer matches DownloadOBB's private
            // statics, and SetValue on that null would throw before the test starts.
            typeof(DownloadOBB).GetField("s_retryTimes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            typeof(DownloadOBB).GetField("_obbInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Three client starts run against one CDN folder. The first downloads the expansion file
        /// and asks for a restart. The second reaches the town while the resource patch downloads.
        /// The third applies the patch before loading.
        /// </summary>
        [Fact]
        public void ExpansionFileAndResourcePatchComeFromTheCdnAndTheNextStartRunsOnThem()
        {
            ForgetObbTries();
            // The folder lives beside the test binaries and is deleted first, so a leftover from
            // an earlier run can't satisfy the checks.
            var dir = Path.Combine(AppContext.BaseDirectory, "cdnstart");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            var cdn = Path.Combine(dir, "server", "cdn");
            // 300000 bytes of a repeating pattern (i * 7 wrapping into a byte), so the downloaded
            // copy can be compared byte for byte.
            var obb = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            Directory.CreateDirectory(Path.Combine(cdn, "client/1000/1000000"));
            // The client is expected to fetch this exact path; the comparison after the restart
            // prompt proves it did.
            File.WriteAllBytes(Path.Combine(cdn, "client/1000/1000000/main.1000000.com.headless.game.obb"), obb);
            // Parent of arts is the res_android folder, the patch root. news.txt is the only file
            // the patch adds.
            var patch = Directory.CreateDirectory(Path.Combine(cdn, "100002/100002002/res_android/arts")).Parent.FullName;
            File.WriteAllText(Path.Combine(patch, "arts/news.txt"), "patched");
            // Clearing the bundle cache makes the first run a true first start with no patch in
            // place.
            if (Directory.Exists(AssetPathDefine.CachedBundlePath)) Directory.Delete(AssetPathDefine.CachedBundlePath, true);
            AppManifest.GetInstance().LoadInfo();
            TownTests.LeaveTown();
            int port = FreePort();
            Servers.GameServers server = null;
            try
            {
                // A fresh download asks for a restart.
                server = Host.Program.Start(dir, true, port);
                // The null-conditional together with == true treats a missing message box as not
                // yet shown.
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas/Loading/MessageBox/MessageText")?.GetComponent<Text>().text.Contains("restart") == true, 3000));
                // The saved expansion file must match the CDN copy exactly.
                Assert.Equal(obb, File.ReadAllBytes(AndroidObbDownloadHelper.GetMainOBBPath()));
                server.Stop();
                // Resets the headless client because the next start reuses the same folder and
                // port.
                Headless.Reset();
                // The next start finds it and goes on; the patch downloads meanwhile.
                server = Host.Program.Start(dir, true, port);
                Assert.True(Host.Program.Run(() => Host.Scenes.AtTown() && File.Exists(AssetPathDefine.CachedBundlePath + "/update/patch.ready"), 3000));
                // A later check, the patch not yet put in place, downloads it again: its list takes the ready one's place.
                var ready = AssetPathDefine.CachedBundlePath + "/update/patch.ready";
                // Its write time is the marker that a second download has replaced it.
                var readyTime = File.GetLastWriteTimeUtc(ready);
                ResourcesUpdater.GetInstance().DownloadControlList();
                // Both conditions must hold, a rewritten ready file and no dlist left, so a
                // download still in progress doesn't pass.
                Assert.True(Host.Program.Run(() => File.GetLastWriteTimeUtc(ready) != readyTime && !File.Exists(AssetPathDefine.CachedBundlePath + "/update/patch.dlist"), 3000));
                server.Stop();
                TownTests.LeaveTown();
                // The one after puts the patch in place before the game loads.
                server = Host.Program.Start(dir, true, port);
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 3000));
                // The patched file now sits in the cache root.
                Assert.Equal("patched", File.ReadAllText(AssetPathDefine.CachedBundlePath + "/arts/news.txt"));
                // res_version.json names the patch's version folder, 100002002.
                Assert.Contains("100002002", File.ReadAllText(AssetPathDefine.CachedBundlePath + "/res_version.json"));
                // A control address that answers with a page, not JSON, still ends the check.
                File.WriteAllText(Path.Combine(cdn, "error.html"), "<html>Bad gateway</html>");
                // The change is made on the loaded manifest object, not on a file.
                var servers = AppManifest.GetInstance().AppRoot.server_list;
                // Points the control address from the update path at the HTML page under the CDN.
                servers.update_control = servers.update_control.Replace("/update", "/cdn/error.html");
                bool checkedOnce = false;
                ResourcesUpdater.GetInstance().CheckOnce(() => checkedOnce = true);
                // The callback firing within 300 frames is the whole check: an answer that isn't
                // JSON must not stall it.
                Assert.True(Host.Program.Run(() => checkedOnce, 300));
            }
            finally
            {
                // server is still null here if the first Start threw.
                server?.Stop();
                TownTests.LeaveTown();
                // Clears the download statics again, so other tests don't see this test's retries
                // or parsed info.
                ForgetObbTries();
                // The cache goes back to a first start.
                if (Directory.Exists(AssetPathDefine.CachedBundlePath)) Directory.Delete(AssetPathDefine.CachedBundlePath, true);
            }
        }

        // The editor signs in (the stand-in page answers the loopback listener with a code), pushes a new level to
        // the server's library, then pulls the library into an empty folder.
        [Fact]
        public void EditorSignsInPushesALevelAndPullsTheLibrary()
        {
            Headless.Reset();
            // dataPath is saved here and put back in finally.
            var assets = Headless.dataPath;
            var data = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid().ToString("N"));
            // The library folder inside the editor's level path. Pulls recreate it, and the test
            // deletes it twice.
            var lib = EditorLevelManager.GetInstance().LevelDataPath + "/M3 Level Lib";
            int port = FreePort();
            var server = Host.Program.Start(data, true, port);
            try
            {
                // A first start is run up to LaunchGame and then discarded; the editor is opened
                // from the second start.
                Assert.True(Host.Program.Run(() => Host.Program.Reached == "LaunchGame", 3000));
                server.Stop();
                Headless.Reset();
                server = Host.Program.Start(data, true, port);
                PointerInput.Click(GameObject.Find("Canvas/GameModeSelection/Editor"));
                Assert.True(Host.Program.Run(() => EditorMainWindow.Inst != null, 3000));
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Login"));
                // Sign-in gets the longest wait, 10000 frames.
                Assert.True(Host.Program.Run(() => LoginManager.GetInstance().M3LoginToken != null, 10000));
                Assert.Equal(1, PlayerPrefs.GetInt("token0"));
                // Deleting the library first means the pull must rebuild it; root.id appearing
                // marks that it has.
                if (Directory.Exists(lib)) Directory.Delete(lib, true);
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Pull"));
                Assert.True(Host.Program.Run(() => File.Exists(lib + "/root.id"), 3000));

                // A named level kept in the default folder (no list id of the library), without a server id: the server gives it one and stores it.
                var mgr = EditorLevelDataMgr.GetInstance();
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/New"));
                // One frame lets New open its panel before the confirm button is looked for.
                Headless.Step();
                // Over a level reopened from an earlier session, New asks first.
                var enter = GameObject.Find("Canvas_Editor/UINewLevelPanel/Background/enter");
                // enter exists only when a level was already open; otherwise New needs no
                // confirmation.
                if (enter != null) PointerInput.Click(enter);
                mgr.CurrentLevel.level_name = "meadow";
                // FullName carries no trailing separator, so one is appended to form the folder
                // path.
                mgr.CurrentLevel.Folder = Directory.CreateDirectory(lib + "/default").FullName + "/";
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Push"));
                // The tip text reports id 1, the id the server assigned to the level.
                Assert.True(Host.Program.Run(() => GameObject.Find("Canvas_Editor/UITipPanel/Background/Text")?.GetComponent<Text>().text == "level 1 saved done!", 3000));
                // The saved file is named from the level name and that id: meadow_1.
                var pushed = File.ReadAllText(lib + "/default/meadow_1.xml");
                // Deleting the library means the next pull must recreate the file from the server
                // alone.
                Directory.Delete(lib, true);
                // Pulled back into the default folder, where Open lists it.
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Pull"));
                Assert.True(Host.Program.Run(() => File.Exists(lib + "/default/meadow_1.xml"), 3000));
                // The pulled file must match the pushed one exactly.
                Assert.Equal(pushed, File.ReadAllText(lib + "/default/meadow_1.xml"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/UITipPanel/Background/close"));
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/New"));
                Headless.Step();
                // New replaced the current level, so a meadow name after Open can only have come
                // from the pulled file.
                Assert.NotEqual("meadow", mgr.CurrentLevel.level_name);
                PointerInput.Click(GameObject.Find("Canvas_Editor/EditorOpLeftPanel/Open"));
                // The first listed file item; the library holds only meadow, so that is the one
                // clicked.
                PointerInput.Click(GameObject.Find("Canvas_Editor/UILoadLevel/Files/LevelFileItem(Clone)"));
                // LevelId is compared as a string.
                Assert.Equal(("meadow", "1"), (mgr.CurrentLevel.level_name, mgr.CurrentLevel.LevelId));
            }
            finally
            {
                server.Stop();
                TownTests.LeaveTown();
                ForgetObbTries();
                Headless.dataPath = assets;
                // Removes the server's data folder; the pulled library is removed next if it still
                // exists.
                Directory.Delete(data, true);
                if (Directory.Exists(lib)) Directory.Delete(lib, true);
            }
        }

        /// <summary>
        /// The file that new analytics lines are appended to until they are rotated into a .log
        /// file.
        /// </summary>
        static string Pending => BIHelper.LogPath + "/.log.i";

        /// <summary>
        /// Resets the client, reloads the manifest, initialises BIHelper and deletes every file
        /// under its log path, so an analytics test starts with nothing pending and no logs.
        /// </summary>
        static BIManager FreshBi()
        {
            Headless.Reset();
            AppManifest.GetInstance().LoadInfo();
            BIHelper.Init();
            // Only files are deleted, in all subfolders; the folders themselves stay.
            foreach (var f in Directory.GetFiles(BIHelper.LogPath, "*", SearchOption.AllDirectories)) File.Delete(f);
            return BIManager.GetInstance();
        }

        [Fact]
        public void AnalyticsLinesAreRotatedUploadedToTheCollectorAndDeleted()
        {
            var bi = FreshBi();
            var server = Serve(out var dir);
            // The collector URL is a private static reached by reflection. Its current value is
            // kept so finally can restore it.
            var url = typeof(BIHelper).GetField("_biUrl", BindingFlags.NonPublic | BindingFlags.Static);
            var appRoot = url.GetValue(null);
            // Uploads now go to the local server's bi path, which stores them under dir/bi.
            url.SetValue(null, server.Url + "bi");
            try
            {
                bi.LogLogin("gp");
                bi.LogMilestone(7);
                var lines = File.ReadAllLines(Pending);
                // One line per Log call: the login first, then the milestone.
                Assert.Equal(2, lines.Length);
                // The milestone number appears in the JSON line as m_MstId.
                Assert.Contains("\"m_MstId\":7", lines[1]);
                // The first frame rotates what is pending; the first upload try comes 30 s after the start.
                Headless.Step();
                // The first frame has already moved the pending file away.
                Assert.False(File.Exists(Pending));
                // Waits until no .log files remain, meaning they were deleted after upload; the 1
                // ms sleeps give replies real time to arrive.
                Assert.True(Headless.RunUntil(() => { Thread.Sleep(1); return Directory.GetFiles(BIHelper.LogPath, "*.log").Length == 0; }, 2000));
                // The server stored exactly one file, holding both lines unchanged.
                Assert.Equal(lines, File.ReadAllLines(Directory.GetFiles(Path.Combine(dir, "bi")).Single()));
            }
            finally
            {
                // Restores the collector URL for other tests.
                url.SetValue(null, appRoot);
                server.Stop();
            }
        }

        /// <summary>
        /// Logs in as the account and saves the profile under it, waiting for the reply. It gives
        /// other players names and levels to rank against.
        /// </summary>
        static void Upload(string account, PBPlayerProfile profile)
        {
            Login(account);
            bool saved = false;
            NetworkModule.Instance.ReqUploadPlayerData(profile, false, r => saved = true);
            Assert.True(Headless.RunUntil(() => saved, 300));
        }

        /// <summary>
        /// Sends a mail operation with the given ids and waits for the decoded response. With no
        /// ids the list is empty, as when MOT_Ask lists the box.
        /// </summary>
        static PBMailOperatorResponse Mails(EMailOperatorType type, params string[] ids)
        {
            PBMailOperatorResponse box = null;
            // The reply is decoded inside the callback, so Until sees a non-null box only once
            // decoding has succeeded.
            NetworkModule.Instance.ReqMailOperator(new PBMailOperatorRequest { type = type, mail_ID = ids.ToList() }, r => box = r.DeserializeReceiveData<PBMailOperatorResponse>());
            return Until(() => box);
        }

        /// <summary>
        /// Waits for the object at path to exist before clicking, because UI that opens a few
        /// frames later would be missed by a bare GameObject.Find.
        /// </summary>
        static void Click(string path) => PointerInput.Click(Until(() => GameObject.Find(path)));

        // The profile panel ranks the player among friends; its suggested row finds players to ask; once asked and
        // accepted, the friend is ranked; overtaking the friend shows the rank change, whose Tell sends the friend a mail.
        [Fact]
        public void ProfileRanksFriendsAddsASuggestedOneAndTellsItOfBeingOvertaken()
        {
            Headless.Reset();
            var server = Serve();
            try
            {
                // Rival at level 5 and Buddy at level 2 bracket the player's level 4 set below.
                Upload("rival", new PBPlayerProfile { player_name = "Rival", current_level_no = 5 });
                Upload("buddy", new PBPlayerProfile { player_name = "Buddy", current_level_no = 2 });
                Login("rankplayer");
                TownTests.EnterTown(p => { p.account.user_id = "rankplayer"; p.player_name = "Me"; p.current_level_no = 4; });
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 3000));
                const string panel = "Canvas/Canvas2/UIPlayerProfilePanel/";
                Click("Canvas/Canvas0/GameView/Anchor_TopLeft/playerhead");
                // Rank is read only once the Tips object is gone. With no friends yet, the player
                // ranks first.
                Assert.Equal("Rank:1", Until(() => GameObject.Find(panel + "Tips") == null ? GameObject.Find(panel + "Info/Rank") : null).GetComponent<Text>().text);
                Assert.Equal("4", GameObject.Find(panel + "Info/Level").GetComponent<Text>().text);
                Click(panel + "Ranking/SuggestedFriend");
                Click("Canvas/Canvas3/AddFriend/Suggested/List/Rival/Add");
                // Add becomes non-interactable once the request for Rival has gone out.
                Assert.True(Headless.RunUntil(() => !GameObject.Find("Canvas/Canvas3/AddFriend/Suggested/List/Rival/Add").GetComponent<Button>().interactable, 300));
                // Buddy, who wasn't asked, stays listed.
                Assert.NotNull(GameObject.Find("Canvas/Canvas3/AddFriend/Suggested/List/Buddy"));
                Click("Canvas/Canvas3/AddFriend/Suggested/Close");
                Click(panel + "Close");

                // The friend accepts the request in its mailbox.
                Login("rival");
                // The inner call lists rival's box and picks the friend-apply mail; the outer call
                // receives it by id, which accepts the request.
                Mails(EMailOperatorType.MOT_Receive, Mails(EMailOperatorType.MOT_Ask).mail_data.Single(m => m.type == EMailType.MT_FriendApply).mail_ID);
                Login("rankplayer");
                // Waits for the panel to close before reopening it.
                Assert.True(Headless.RunUntil(() => GameObject.Find(panel + "Close") == null, 300));
                Click("Canvas/Canvas0/GameView/Anchor_TopLeft/playerhead");
                // Rival at level 5 is now a friend ahead of the player's 4, so the player drops to
                // rank 2.
                Assert.Equal("Rank:2", Until(() => GameObject.Find(panel + "Tips") == null ? GameObject.Find(panel + "Info/Rank") : null).GetComponent<Text>().text);
                Assert.Equal("5", GameObject.Find(panel + "Ranking/Rival/Level").GetComponent<Text>().text);
                Click(panel + "Close");

                // A level won past the friend's (the preview notes the rank before, the return to the town compares).
                UIRankChangePanel.UpdateMyRankData();
                LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no = 6;
                UIRankChangePanel.GetNewRankData();
                Click("Canvas/Canvas2/UIRankChangePanel/Close");
                // Second before, first after.
                Assert.Equal((2, 1), (UIRankChangePanel._OldRank, UIRankChangePanel._NewRank));
                // Tell sends rival a rank-surpassed mail naming rankplayer.
                Click("Canvas/Canvas2/UIRankChangePanel/Tell");
                Login("rival");
                Assert.Contains(Mails(EMailOperatorType.MOT_Ask).mail_data, m => m.type == EMailType.MT_RankSurpassed && m.user_id == "rankplayer");
            }
            finally
            {
                server.Stop();
                TownTests.LeaveTown();
            }
        }

        // A signature drawn on the permit's pad is saved as PNG, sent with the permit's id, and fetched back when the
        // device has no copy.
        [Fact]
        public void PermitSignatureIsDrawnSavedAsPngSentAndFetchedBack()
        {
            Headless.Reset();
            var server = Serve();
            bool sent = false;
            // The upload is detected by a "Success" log line; |= keeps the flag true once it has
            // been seen.
            Application.LogCallback onLog = (text, trace, type) => sent |= text == "Success";
            Application.logMessageReceived += onLog;
            try
            {
                Login("signplayer");
                TownTests.EnterTown(p => p.account.user_id = "signplayer");
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 3000));
                var pad = new GameObject("Signature", typeof(RectTransform));
                // The pad stays inactive until its components and brush are set and is activated
                // afterwards.
                pad.SetActive(false);
                pad.transform.SetParent(GameObject.Find("Canvas/Canvas2").transform, false);
                ((RectTransform)pad.transform).sizeDelta = new Vector2(200, 100);
                pad.AddComponent<RawImage>();
                var sign = pad.AddComponent<SignatureTool>();
                // brushTex is private, so an 8x8 texture is set through reflection to give the
                // tool a brush.
                typeof(SignatureTool).GetField("brushTex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sign, new Texture2D(8, 8));
                pad.SetActive(true);
                // One frame for layout before the pad's screen position is read.
                Headless.Step();
                // The pad's centre in screen space, taken from the UI camera.
                Vector2 at = GameObject.Find("GuiCamera").GetComponent<Camera>().WorldToScreenPoint(pad.transform.position);
                // An 80 by 20 pixel drag through the centre, inside the 200 by 100 pad.
                PointerInput.DragAcross(pad, at - new Vector2(40, 10), at + new Vector2(40, 10));
                // The drag has recorded at least one UV point.
                Assert.NotEmpty(sign.UVPath);

                // The file is named after the id passed to SaveTexture, 7.
                var png = AssetPathDefine.ArchivesPath + "/signature/7.png";
                if (File.Exists(png)) File.Delete(png);
                sign.SaveTexture(7);
                var saved = File.ReadAllBytes(png);
                // The first four bytes of the PNG signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, saved[..4]);
                Assert.True(Headless.RunUntil(() => sent, 300));
                // Deleting the local copy forces LoadTexture to fetch the image from the server.
                File.Delete(png);
                Texture got = null;
                sign.LoadTexture(7, t => got = t);
                // The fetched texture has the pad's 200 by 100 size.
                Assert.Equal((200, 100), (Until(() => got).width, got.height));
                // Fetching also writes the file back, byte for byte the same as the one saved.
                Assert.Equal(saved, File.ReadAllBytes(png));
            }
            finally
            {
                Application.logMessageReceived -= onLog;
                File.Delete(AssetPathDefine.ArchivesPath + "/signature/7.png");
                server.Stop();
                TownTests.LeaveTown();
            }
        }

        [Fact]
        public void PendingAnalyticsRotateWhenForcedOrOver4KbAndNeverOverwriteALog()
        {
            var bi = FreshBi();
            // Earlier logs named after this second and the next two stay as they are.
            for (int i = 0; i < 3; i++) File.WriteAllText(BIHelper.LogPath + DateTime.Now.AddSeconds(i).ToString("yyyy-MM-dd-HH-mm-ss") + ".log", "old");
            bi.LogLogin("gp");
            // A single line is under the size limit, so a non-forced upload leaves it pending.
            bi.UploadBI(false);
            Assert.True(File.Exists(Pending));
            while (new FileInfo(Pending).Length <= BIHelper.MaxFileSize) bi.LogLogin("gp");
            // Once the file exceeds MaxFileSize, the same non-forced call rotates it.
            bi.UploadBI(false);
            Assert.False(File.Exists(Pending));
            bi.LogLogin("gp");
            // When forced, even a single line is rotated.
            bi.UploadBI(true);
            Assert.False(File.Exists(Pending));
            var logs = Directory.GetFiles(BIHelper.LogPath, "*.log");
            // Five logs: the three old ones plus two rotations, whose names had to avoid the three
            // seconds already taken.
            Assert.Equal(5, logs.Length);
            // None of the three old logs was overwritten.
            Assert.Equal(3, logs.Count(f => File.ReadAllText(f) == "old"));
            foreach (var f in logs) File.Delete(f);
        }

        // A message the server refuses (stale token) or that never arrives (server gone) reports the error and never calls back.
        [Fact]
        public void RefusedOrUndeliveredMessagesReportTheErrorAndNeverCallBack()
        {
            Headless.Reset();
            var server = Serve();
            var errors = new System.Collections.Generic.List<string>();
            // Only log lines beginning with OnErrorResponse are collected.
            Application.LogCallback onLog = (text, trace, type) => { if (text.StartsWith("OnErrorResponse")) errors.Add(text); };
            Application.logMessageReceived += onLog;
            try
            {
                Login("erruser");
                bool called = false;
                // Replacing the stored token after login makes the next request fail verification.
                PlayerPrefs.SetString("token", "stale");
                NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Ask, null, r => called = true);
                Assert.True(Headless.RunUntil(() => { Thread.Sleep(1); return errors.Count == 1; }, 300));
                // The trailing space keeps the match from hitting a longer number that starts with
                // the same digits.
                Assert.Contains($"errorCode:{(int)EErrorCode.ERROR_VERIFY} ", errors[0]);
                // 1007 is the message id this friend request is sent with.
                Assert.Contains("msgId:1007 ", errors[0]);
                // Logging in again restores a valid token, so the next failure comes from the
                // stopped server alone.
                Login("erruser");
                server.Stop();
                NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Ask, null, r => called = true);
                Assert.True(Headless.RunUntil(() => { Thread.Sleep(1); return errors.Count == 2; }, 300));
                // -1 is the code reported when no answer arrives.
                Assert.Contains("errorCode:-1 ", errors[1]);
                // Neither failed request invoked its callback.
                Assert.False(called);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
                server.Stop();
            }
        }

        [Fact]
        public void RequestGoesOutWithAFixed32LengthPrefix()
        {
            var req = new PBMsgRequest { account_id = "u1", msg_id = 1019, verify_msg = new byte[] { 1, 2 }, msg = new byte[] { 3 } };
            byte[] framed = Util.ProtoSerializeWithLength(req);
            // The first four bytes hold the body length, read here in the machine's byte order by
            // BitConverter.
            Assert.Equal(framed.Length - 4, BitConverter.ToInt32(framed, 0));
            // The rest of the frame is the plain serialized message, so a frame is exactly prefix
            // plus body.
            Assert.Equal(Util.ProtoSerialize(req), framed[4..]);
            // Reading the frame back strips the prefix and restores the message.
            Assert.Equal(1019, Util.ProtoDeserializeWithLength<PBMsgRequest>(framed).msg_id);
        }
    }
}
