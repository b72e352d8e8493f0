/*
 * One bit per side; Hor is 0x0A, Vel is 0x05 and All is 0x0F, tested with bitwise AND.
 */
using BrivaTiaTool;
using UnityEngine;

namespace SelbeRix.Match3
{
    public enum eWallMask
    {
        Top = 0X01,
        Right = 0X02,
        Bottom = 0X04,
        Left = 0X08,
        Hor = Right | Left,
        Vel = Top | Bottom,
        All = Hor | Vel,
    }
}
