/*
 * Callback delegate types for blueprint item clicks, curtain opening and closing, GameObject
 * loads, and map status changes.
 */
using UnityEngine;

namespace SelbeRix
{
    public delegate void CallbackOnClickItem(BluePrintItem item);

    public delegate void CallbackOnCloseCurtain();

    public delegate void CallbackOnOpenCurtain();

    public delegate bool GameObjectLoadComplete(string key, GameObject obj);

    public delegate void HandlePlayerMapStatusConfirmed();

    public delegate void HandlePlayerMapStatusStepIdxRealChange(int gridIdx, string statusId, int stepIdx);

    /// <summary>
    /// Takes the same parameters as the real-change handler, plus a MapManager.ChangeStatusFlag
    /// value.
    /// </summary>
    public delegate void HandlePlayerMapStatusStepIdxSimulateChange(int gridIdx, string statusId, int stepIdx, MapManager.ChangeStatusFlag ChangeFlag);
}
