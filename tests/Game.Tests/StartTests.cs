using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
            var dir = Path.Combine(AppContext.BaseDirectory, "start");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var server = Host.Program.Start(dir, true, port);
            try
            {
                Assert.True(Host.Program.Run(() => Host.Program.Reached == "LaunchGame", 3000));
                Assert.True(File.Exists(AssetPathDefine.CachedBundlePath + "/filelist.txt"));
                Assert.Equal(100002001, AppManifest.GetInstance().DataVersion);
            }
            finally
            {
                server.Stop();
                // dir stays: the game's path statics keep pointing into it for the later tests of this process.
                Headless.Reset();
            }
        }
    }
}
