/*
 * Holds one static PBLevelListDetail, rootList, shared by all code and unset until something
 * assigns it.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Common.Match3;
using SelbeRix.Config;

namespace SelbeRix.Common.Match3
{
    public class DataManager2
    {
        public static PBLevelListDetail rootList;
    }
}
