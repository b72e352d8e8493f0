/*
 * Keeps LogicMain going across scene loads: Awake initializes it, FixedUpdate ticks it at Unity's
 * fixed rate, and OnDestroy releases it and clears its singleton.
 */
using UnityEngine;

namespace SelbeRix
{
    // 逻辑帧的驱动。 这个脚本是挂在一个独立的game object 里面的。 通知继承unity mono  可以Debug出来
    public class LogicLooper : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            LogicSingleton<LogicMain>.GetInstance().Init(gameObject);
        }

        // 固定频率调用
        void FixedUpdate()
        {
            LogicSingleton<LogicMain>.GetInstance().TickUpdate(gameObject);
        }

        void OnDestroy()
        {
            LogicSingleton<LogicMain>.GetInstance().Release();
            LogicSingleton<LogicMain>.ReleaseInstance();
        }
    }
}
