/*
 * A panel with no behaviour of its own. Every lifecycle override is empty, so it is shown and
 * hidden only by the UIBase and UIManager machinery.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Network;
using DG.Tweening;
using NetManagertoLua;
using LuaFramework;
using SelbeRix.Common.ClientEvents;
using ConfigurationCollection;
using clientlua.Foundation.Event;
using GameCenterSDK.RefGameCenter;

namespace SelbeRix
{
	public class UIBack : UIBase
    {
        public override void OnInit()
        {
        }

        public override void OnShow(params object[] param)
        {
		}

		public override void OnClose()
        {
		}

        public override void OnShowAnimFinished()
        {
		}
	}
}
