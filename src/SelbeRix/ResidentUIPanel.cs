/*
 * Declares a UI panel type with only an empty constructor, adding nothing to UIPanelBase.
 */
using GameLogic;
using Google.Protobuf.Collections;
using LuaFramework;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.BI;

namespace SelbeRix{
	public class ResidentUIPanel:UIPanelBase{
		public ResidentUIPanel()
		{

		}
	}
}
