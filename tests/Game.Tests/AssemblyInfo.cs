using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using SelbeRix;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The Unity stand-in keeps one scene and one frame loop per process, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game.Tests.ByName", "Game.Tests")]

namespace Game.Tests
{
    internal static class TestFolders
    {
        internal static readonly string Device = Path.Combine(AppContext.BaseDirectory, "device");
        internal static string Assets;

        // The game fixes its folders on first use (AssetPathDefine), as on a device: one set for the whole test run,
        // under bin/, so no test's own temporary folder becomes the game's.
        [ModuleInitializer]
        internal static void Init()
        {
            var repo = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repo, "Assets", "Resources"))) repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Headless.dataPath = Assets = Path.Combine(repo, "Assets");
            Headless.persistentDataPath = Directory.CreateDirectory(Device).FullName;
            _ = AssetPathDefine.DataPath;
            // Each run installs the shipped bundles afresh, as a new device does: an earlier build's cache would hide their changes.
            if (Directory.Exists(AssetPathDefine.CachedBundlePath)) Directory.Delete(AssetPathDefine.CachedBundlePath, true);
        }
    }

    // One order every run (xunit's default shuffles the classes): the game's statics carry over from test to test.
    public class ByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) => collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
    }
}
