/*
 * Goal-collection callback; its last parameter defaults to null, so callers may omit the destroy
 * parameter.
 */
using BrivaTiaTool;
using SelbeRix.Utility;
using System.Diagnostics;
using UnityEngine.Profiling;
using SelbeRix.Match3.Display;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public delegate void LevelGoalCollect(ICellChip chip, uint chipId, uint num, ICellDestroyParam param = null);
}
