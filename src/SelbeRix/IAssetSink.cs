/*
 * Asset source contract offering asynchronous typed loads that report through a callback, plus
 * recycle and release hooks.
 */
using System;

namespace SelbeRix
{
    public interface IAssetSink
    {
        AssetLoadRequest<T> LoadAsync<T>(string assetPath, Action<T, int> onCompleted) where T : UnityEngine.Object;

        void OnRecycle(ABAsset asset);

        void Release(UnityEngine.Object obj);
    }
}
