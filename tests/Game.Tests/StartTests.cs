using System;
using System.IO;
using System.Reflection;
using SelbeRix;
using SelbeRix.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StartRunsThroughInstallUpdateCheckAndLoginToTheHudWithTheProfilesBalance(bool online)
        {
            // A first start on this device: no profile left by earlier tests.
            AppManifest.GetInstance().LoadInfo();
            PlayerDataManager.m_PlayerProfileCache = null;
            File.Delete(PlayerDataManager.PlayerProfileFilePath);
            File.Delete(PlayerDataManager.PlayerProfileABFilePath);
            Headless.Reset();
            var dir = Path.Combine(AppContext.BaseDirectory, "start");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            var server = Host.Program.Start(dir, online, NetworkTests.FreePort());
            try
            {
                Assert.True(Host.Program.Run(Host.Scenes.AtTown, 3000));
                Assert.True(File.Exists(AssetPathDefine.CachedBundlePath + "/filelist.txt"));
                Assert.Equal(100002001, AppManifest.GetInstance().DataVersion);
                if (online) Assert.NotEmpty(Directory.GetFiles(Path.Combine(dir, "server", "accounts")));
                var hud = GameObject.Find("Canvas/Canvas0/GameView/Anchor_TopLeft").transform;
                var balance = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.balance;
                Assert.Equal(balance.gold_coin.ToString(), hud.Find("image_gold/Text").GetComponent<Text>().text);
                Assert.Equal(balance.heart.ToString(), hud.Find("image_power/Num").GetComponent<Text>().text);
            }
            finally
            {
                server?.Stop();
                // The expansion file's download tries count per process: the next start gets its own.
                typeof(DownloadOBB).GetField("s_retryTimes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
                // dir stays: the game's path statics keep pointing into it for the later tests of this process.
                Headless.Reset();
            }
        }
    }
}
