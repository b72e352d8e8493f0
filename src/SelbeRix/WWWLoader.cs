/*
 * Satisfies IAssetSink without loading anything. LoadAsync always returns null, so callers get no
 * request object, and OnRecycle and Release ignore their argument.
 */
using System;
using UnityEngine;

namespace SelbeRix
{
    public class WWWLoader : IAssetSink
    {
        public AssetLoadRequest<T> LoadAsync<T>(string assetPath, System.Action<T, int> onCompleted) where T : UnityEngine.Object
        {
            return null;
        }

        public void OnRecycle(ABAsset asset)
        {

        }

        public void Release(UnityEngine.Object obj)
        {

        }
    }        
}
