/*
 * Checks that SceneLoaderManager loads a scene but holds it back: the loader finishes while
 * Headless's scene builder has built nothing, and only Active followed by one Step builds "Town"
 * and makes it the active scene.
 */
using System.Collections.Generic;
using SelbeRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class UnityCoreTests
    {
        [Fact]
        public void SceneLoaderHoldsTheSceneUntilActive()
        {
            Headless.Reset();
            var built = new List<string>();
            // The hook records each built scene's name and creates a root object, so the test can
            // see when the scene gets built.
            Headless.SceneBuilder = name => { built.Add(name); new GameObject("root-" + name); };
            var manager = SceneLoaderManager.instance;
            Object.DontDestroyOnLoad(manager.gameObject);
            var context = new SceneLoadContext();

            var loader = manager.LoadScene("Town", false, context);
            Assert.True(Headless.RunUntil(loader.IsFinished, 10));
            Assert.Empty(built);
            Assert.Same(context, SceneLoadContext.Current);

            loader.Active();
            Headless.Step();
            Assert.Equal(new[] { "Town" }, built);
            Assert.Equal("Town", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("root-Town"));
            // Unity's overloaded != also checks that the manager was not destroyed by the scene
            // load.
            Assert.True(manager != null);
        }
    }
}
