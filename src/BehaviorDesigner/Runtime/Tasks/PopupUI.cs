/*
 * Action that opens the p_popupPanel UI with its type, texture name and title. It waits for a
 * FORCE_NODE_END event to confirm, then succeeds and is saved as End, so it is not shown again
 * after a reload.
 */
using System;
using System.Collections;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class PopupUI : PersistentAction
	{
		public enum Type
		{
			NewResident,
			NewHeroPower,
			NewDesign
		}

		public PopupUI.Type type;

		public SharedString texName;

		public SharedString title;

		private bool confirm;

		public override bool IsSaveOnFinish
		{
			get
			{
				return true;
			}
		}

		public override void OnStartAction()
		{
			MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(ClientEventType.FORCE_NODE_END, new ClientEventManager.EventDelegate(this.EndPopupNode));
			// The panel receives the popup_open key, then the type as its int value, then the
			// texture name and the title.
			MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_popupPanel", new object[]
			{
				"popup_open",
				(int)this.type,
				this.texName.Value,
				this.title.Value
			});
		}

		private IEnumerator OnStartActionAsync()
		{
			yield return MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_popupPanel", new object[]
			{
				"popup_open",
				(int)this.type,
				this.texName.Value,
				this.title.Value
			});
			yield break;
		}

		public override TaskStatus OnUpdateAction()
		{
			bool flag = this.confirm;
			TaskStatus result;
			if (flag)
			{
				result = TaskStatus.Success;
			}
			else
			{
				result = TaskStatus.Running;
			}
			return result;
		}

		public override void PreExport()
		{
		}

		public void EndPopupNode(ClientEvent evt)
		{
			// A false parameter leaves the node Running; only true lets OnUpdateAction succeed.
			this.confirm = evt.GetParameter<bool>(0);
		}
	}
}
