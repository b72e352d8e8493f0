/*
 * A typed asset request that a coroutine can yield on until it completes or is cancelled. The
 * loader fills in Asset and calls OnCompleted, which invokes the callback with the asset cast to T
 * and a response code.
 */
using System;
using UnityEngine;

namespace SelbeRix
{
    public class AssetLoadRequest<T> : CustomYieldInstruction, IAssetLoadRequest where T : UnityEngine.Object
    {
        private bool _keepWaiting = true;
        public System.Action<T, int> CompletedHandle;

        public string AssetPath
        {
            get;
            set;
        }
        public string AssetName
        {
            get;
            set;
        }
        public ABAsset Asset
        {
            get;
            set;
        }

        public bool IsCancelled
        {
            get;
            private set;
        }
        public override bool keepWaiting
        {
            get
            {
                return _keepWaiting;
            }
        }

        /// <summary>
        /// Only this request's wait flag and callback are affected; the loader's queues are left
        /// unchanged.
        /// </summary>
        public void Cancel()
        {
            _keepWaiting = false;
            IsCancelled = true;
            if (CompletedHandle != null) CompletedHandle(null, (int)EAssetRespone.Cancel);
        }

        public void OnCompleted(ABAsset asset)
        {
            _keepWaiting = false;
            if (CompletedHandle != null)
            {
                T t = asset == null ? null : asset.Get<T>();
                // Error also covers an object of another type: a Sprite asset requested as
                // Texture2D casts to null.
                int respone = t == null ? (int)(EAssetRespone.Error) : (int)EAssetRespone.Success;
                CompletedHandle(t, respone);
            }
        }

        public AssetBundleRequest GetRequestOfAssetBundle(AssetBundle bundle)
        {
            return bundle.LoadAssetAsync<T>(AssetName);
        }
    }
}
