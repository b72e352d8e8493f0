/*
 * Runs two one-shot warm-up passes. One, at game start, opens frequently used panels, starts
 * loading the background music and preloads the level screens. The other, on first level entry,
 * fills the object caches with board, chip, bonus and effect prefabs. Each pass sets its flag
 * before doing any work, so later calls return at once and neither pass runs twice in this
 * manager's lifetime.
 */
using UnityEngine;
using SelbeRix.Common;

namespace SelbeRix
{
    public class ResourcePreloadManager : MonoBehaviourSingleton<ResourcePreloadManager>
    {
        #region Members
        bool _preloadOnGameInitialize;
        bool _preloadOnEnterLevel;
        #endregion

        #region Methods

        public void PreloadOnGameInitialize()
        {
            if (_preloadOnGameInitialize)
                return;
            // Set before the calls below, so a call made while the panels are opening also returns
            // early.
            _preloadOnGameInitialize = true;

            // 预载入一些常开界面		
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_bubblePanel");
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_editModePanel");
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_permitPanel");
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_townHallPanel");
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_timerPanel");
            // Open before the map streams in: a preview element's PreviewPoint pins its tip to this panel when it loads.
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_previewTipsPanel");

            // 预载入背景音乐
            MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<AudioClip>("match_background_music", null);

            // 预载入UI
            MonoBehaviourSingleton<UIManager>.instance.PreloadUI("LevelPreview");
            // These level screens are only preloaded, not opened, unlike the panels above.
            MonoBehaviourSingleton<UIManager>.instance.PreloadUI("LevelLoading");
            MonoBehaviourSingleton<UIManager>.instance.PreloadUI("LevelStart");
        }

        public void PreloadOnEnterLevel()
        {
            if (_preloadOnEnterLevel)
                return;
            _preloadOnEnterLevel = true;

            // Warms the same cache that GameInstance.LoadRes loads from, asking for 5 of this key.
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("Cell", 5);

            // Covers the keys cell_0 through cell_14, fifteen in all, with 5 of each.
            for (int i = 0; i < 15; i++)
            {
                MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("cell_" + i, 5);
            }

            // One key per chip colour, six in all, with 5 of each.
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("chip_blue", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("chip_green", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("chip_orange", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("chip_purple", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("chip_red", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("chip_yellow", 5);


            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("bonus_bomb", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("bonus_collumn", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("bonus_color", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("bonus_color_bullet", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("bonus_plane", 5);
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("bonus_row", 5);

            // The floor gets a count of 1, not 5.
            MonoBehaviourSingleton<GameObjectCacheInstance>.instance.Cache.PreLoad("floor", 1);

            // Effects go to a separate particle cache, keyed by names from Match3Config, with a
            // count of 1 each.
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.KiteFlyingPrefab, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.KiteCombinePrefab, 1);

            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.KiteTrailEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.KiteFireEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.BombEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.HRocketEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.VRocketEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.RainbowEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.RainbowLightningEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.RainbowLightPathEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.RainbowEndEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.SwapEffect, 1);
            MonoBehaviourSingleton<GameObjectCacheParticle>.instance.Cache.PreLoad(Match3Config.RocketExplodeEffect, 1);
        }
        #endregion
    }
}
