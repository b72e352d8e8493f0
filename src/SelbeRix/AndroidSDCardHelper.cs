/*
 * Checks whether external storage has at least a given number of free megabytes. It gets the block
 * size and the free block count from two methods called on the current Unity activity.
 */
using System;
using UnityEngine;

namespace SelbeRix
{
    public class AndroidSDCardHelper
    {
        public static bool SDCardHasEnoughSpace(long minSizeMB)
        {
            try
            {
                using (var unity3DPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (var activity = unity3DPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        long blockSizeBytes = activity.Call<long>("GetSDCardBlockSize");
                        long blockCount = activity.Call<long>("GetSDCardAvailableBlockCount");
                        long avaliableSpaceInBytes = blockSizeBytes * blockCount;
                        // Two 10-bit shifts divide by 1024 twice and round down: 3,000,000 bytes
                        // gives 2929 KB, then 2 MB.
                        long avaliableSpaceInMB = (avaliableSpaceInBytes >> 10) >> 10;

                        if (avaliableSpaceInMB < minSizeMB)
                        {
                            DebugWrapper.GetInstance().LogErrorFormat("Could not install data avaliableSpace={0}MB  needSpace{1}MB", avaliableSpaceInMB, minSizeMB);

                            return false;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            // Reached both when there is enough space and when any call above throws, since the
            // exception is only logged.
            return true;
        }
    }
}
