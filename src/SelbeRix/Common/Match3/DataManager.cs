/*
 * Holds one static PBLevelListDetail that any code can read or replace.
 */
using ProtoBuf;
using UnityEngine;
using SelbeRix.Config;
namespace SelbeRix.Common.Match3
{
    public class DataManager
    {
		public static PBLevelListDetail rootList;
    }
}
