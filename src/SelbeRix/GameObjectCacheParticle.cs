/*
 * Singleton holding one GameObjectCacheManager, created on first access of Cache under this
 * object's transform with 50 and an effect prefab path template.
 */
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix
{
    public class GameObjectCacheParticle : MonoBehaviourSingleton<GameObjectCacheParticle>
    {
        private GameObjectCacheManager _cacheManager;

        public GameObjectCacheManager Cache
        {
            get
            {
                if (_cacheManager == null)
                {
                    _cacheManager = new GameObjectCacheManager(transform, 50);
                    _cacheManager.TemplateURL = "arts/effect/prefab/{0}.prefab";
                }

                return _cacheManager;
            }
        }
    }
}
