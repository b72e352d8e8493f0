/*
 * Confirm dialog for starting a new level. Confirm pushes a brush-clear event, has
 * EditorLevelDataMgr create a new level, and hides the panel. Cancel only hides it.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.LogicCore;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
	public class CreatNewLevelPanel : UIBase
	{
		private Button m_agree_btn;

		private Button m_cancel_btn;

		private void Start()
		{
			m_agree_btn = base.transform.Find("Background/enter").GetComponent<Button>();
			m_cancel_btn = base.transform.Find("Background/cancel").GetComponent<Button>();
			m_agree_btn.onClick.AddListener(OnSureBtn);
			m_cancel_btn.onClick.AddListener(OnCancelBtn);
		}

		private void OnSureBtn()
		{
			// The clear event is pushed with its delay flag set and zero seconds, before the level
			// is replaced.
			MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_ClearBrush, fDelay: true, 0f);
			SingletonBase<EditorLevelDataMgr>.GetInstance().CreatNewLevel();
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UINewLevelPanel");
		}

		private void OnCancelBtn()
		{
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UINewLevelPanel");
		}
	}
}
