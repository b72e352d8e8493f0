/*
 * Supplies two display helpers. The first looks up a Unity layer index by name and caches it. The
 * second is a component that copies a serialized sorting order onto its Renderer in Awake, and
 * lets code change that order later while keeping the serialized copy in step.
 */
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplayLayerHelper
    {
        private static int _displayLayer = -1;

        public static int DisplayLayer
        {
            get
            {
                // NameToLayer returns -1 for an unknown layer name, so in that case nothing is
                // cached and the lookup runs again on every read.
                if (_displayLayer < 0)
                {
                    _displayLayer = LayerMask.NameToLayer("ChessBoard");
                }
                return _displayLayer;
            }
        }
    }

    [RequireComponent(typeof(Renderer))]
    public class RenderLayer : MonoBehaviour
    {
        [SerializeField]
        private int _sortingOrder;

        private Renderer _cachedRenderer;
        private Renderer CachedRenderer
        {
            get
            {
                if (_cachedRenderer == null)
                {
                    _cachedRenderer = GetComponent<Renderer>();
                }
                return _cachedRenderer;
            }
        }

        public int SortingOrder
        {
            get
            {
                return CachedRenderer.sortingOrder;
            }
            set
            {
                if (CachedRenderer.sortingOrder != value)
                {
                    _sortingOrder = value;
                    CachedRenderer.sortingOrder = value;
                }
            }
        }

        void Awake()
        {
            CachedRenderer.sortingOrder = _sortingOrder;
        }
    }
}
