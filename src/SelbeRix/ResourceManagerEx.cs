/*
 * Singleton front for asset loading that forwards LoadAsync and Release to AssetBundleLoader. On
 * creation it subscribes to SpriteAtlasManager.atlasRequested so late-bound sprite atlases are
 * resolved from asset bundles.
 */
using System;
using SelbeRix.Common;
using UnityEngine;
using UnityEngine.U2D;

namespace SelbeRix
{
    public class ResourceManagerEx : MonoBehaviourSingleton<ResourceManagerEx>
    {
        public AssetLoadRequest<T> LoadAsync<T>(string assetPath, Action<T, int> onCompleted) where T : UnityEngine.Object
        {
            return AssetBundleLoader.instance.LoadAsync(assetPath, onCompleted);
        }
        
        public void LoadSpriteAtlas(string atlasName, string spriteName)
        {
        }
        
        public void Release<T>(T obj) where T : UnityEngine.Object
        {
            AssetBundleLoader.instance.Release(obj);
        }

        protected override void OnSingletonCreate()
        {
            SpriteAtlasManager.atlasRequested += RequestLateBindingAtlas;
        }

        /// <summary>
        /// For tag "icons" this looks for asset "icons.spriteatlas" in bundle
        /// "arts/ui/sp/icons.spriteatlas.ab".
        /// </summary>
        private void RequestLateBindingAtlas(string tag, Action<SpriteAtlas> action)
        {
            string atlasName = string.Format("{0}.spriteatlas", tag);
            string bundleName = string.Format("arts/ui/sp/{0}.ab", atlasName);
            
            AssetBundle suspendBundle = null;
            // An already loaded bundle is reused, because Unity refuses to load the same bundle a
            // second time.
            var dependences = AssetBundle.GetAllLoadedAssetBundles();
            foreach (AssetBundle bt in dependences)
            {
                if (bt.name.Equals(bundleName))
                {
                    suspendBundle = bt;
                    break; 
                }
            }
            if (suspendBundle == null) // 同步加载AssetBundle
            {
                string path = string.Format("{0}/{1}", AssetPathDefine.CachedBundlePath, bundleName);

                suspendBundle = AssetBundle.LoadFromFile(path);
            }

            SpriteAtlas spriteAtlas = null;
            if (suspendBundle != null)
            {
                spriteAtlas = suspendBundle.LoadAsset<SpriteAtlas>(atlasName);
            }
            // Invoked even with null when the bundle or atlas is missing, so Unity's request
            // always gets an answer.
            action.Invoke(spriteAtlas);
        }

    }
}
