using BrivaTiaTool;
using SelbeRix.MatchFramework;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 状态机的宏定义
    /// </summary>

    public delegate void StateEvent();
}
