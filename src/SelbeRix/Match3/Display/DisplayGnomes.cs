/*
 * Holds gnome footprint masks as static two-dimensional boolean arrays indexed by row, then
 * column. They carry no behaviour of their own. Shape2x2 is fully set, while each of the other
 * three masks has one or two false corners.
 */
using UnityEngine;
using DG.Tweening;
using SelbeRix.Config;
using SelbeRix.Common;
using Spine;

namespace SelbeRix.Match3.Display
{
    public class DisplayGnomes : DisplayChip
    {
        public static readonly bool[,] Shape2x1p1 = new bool[,] {
            {false, true},
            {  true, true}
        };

        public static readonly bool[,] Shape2x2 = new bool[,] {
            {true, true},
            {true, true}
        };

        public static readonly bool[,] Shape2x2p1 = new bool[,] {
            {true, true},
            {true, true},
            {true, false}
        };

        public static readonly bool[,] Shape3x2p1 = new bool[,] {
            {false, true, true},
            {true, true, true},
            {true, true, false}
        };
    }
}
