/*
 * Reports whether the device currently has any network connection, counting a local-area link and
 * a carrier data link alike as reachable.
 */
using UnityEngine;

namespace SelbeRix.AppStartup
{
    public class NetworkManager
    {
        public static bool InternetReachable()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    return false;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return true;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return true;
                // Any reachability value not listed above counts as unreachable.
                default:
                    return false;
            }
        }
    }
}
