/*
 * Internal states for a loading tip, starting at None = 0.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SuperScrollView
{
    enum LoadingTipStatus
    {
        None = 0,
        WaitRelease = 1,
        WaitLoad = 2,
        Loaded = 3,
    }
}
