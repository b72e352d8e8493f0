/*
 * Creating Cheats spawns a GameObject named CheatsHelper with a CheatsHelper component, and gives
 * that component a back-reference to this instance.
 */
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace SelbeRix.Match3
{
    public class Cheats
    {
        private CheatsHelper cheatsHelper;

        public Cheats()
        {
            cheatsHelper = new GameObject("CheatsHelper").AddComponent<CheatsHelper>();
            cheatsHelper.cheats = this;
        }
    }
}
