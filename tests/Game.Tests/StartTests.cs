using System;
using System.IO;
using SelbeRix;
using SelbeRix.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartupSceneInstallsChecksForUpdatesAndLoadsLaunchGame()
        {
            Headless.Reset();
            var dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            var server = Host.Program.Start(dir, true);
            try
            {
                Assert.True(Host.Program.Run(() => Host.Program.Reached == "LaunchGame", 3000));
                Assert.True(File.Exists(AssetPathDefine.CachedBundlePath + "/filelist.txt"));
                Assert.Equal(100002001, AppManifest.GetInstance().DataVersion);
            }
            finally
            {
                server.Stop();
                Headless.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
