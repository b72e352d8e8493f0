/*
 * Load request contract with path, name and asset properties, cancellation, a completion hook, and
 * creation of an AssetBundleRequest from a bundle.
 */
using UnityEngine;

namespace SelbeRix
{
    public interface IAssetLoadRequest
    {
        string AssetPath { get; set; }

        string AssetName { get; set; }

        ABAsset Asset { get; set; }

        bool IsCancelled { get; }

        void Cancel();

        void OnCompleted(ABAsset asset);

        AssetBundleRequest GetRequestOfAssetBundle(AssetBundle bundle);
    }
}
