/*
 * Shows a message box whose text can be set before the panel has finished starting. Each
 * SetTipContent starts a coroutine that waits frame by frame until Start has looked up the text
 * component, then stores the text and flags. Closing hides the panel and, if an event id was
 * given, pushes that id as a game event with the stored save type.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SelbeRix.Common;

namespace SelbeRix.Match3.Editor
{
	public class EditorTipPanel : UIBase
	{
		Button close_btn;

		Text _content;

		/// <summary>
		/// A value of -1 means no event is pushed on close.
		/// </summary>
		int m_event_id = -1;
		/// <summary>
		/// Passed to HideUI on close.
		/// </summary>
		bool m_issecond = false;
		ESaveType m_SaveType;
		void Start()
		{
			close_btn = transform.Find("Background/close").GetComponent<Button>();
			_content = transform.Find("Background/Text").GetComponent<Text>();
			close_btn.onClick.AddListener(OnCloseBtn);
		}

		public void SetTipContent(string tip_content, bool is_second = false)
		{
			StartCoroutine(ShowTip(tip_content, is_second));
		}

		public void SetTipContent(string tip_content, int event_id, ESaveType P_SaveType, bool is_second = false)
		{
			StartCoroutine(ShowTip(tip_content, event_id, P_SaveType, is_second));
		}
		
		void OnCloseBtn()
		{
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UITipPanel",false, m_issecond);
			if (m_event_id != -1)
			{
				MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance.PushEvent((NetManagertoLua.GameEventID)m_event_id, true, 0, m_SaveType);
			}
		}

		IEnumerator ShowTip(string tip_conten, bool is_second)
		{
			// Start may not have run yet when the panel is shown and filled in the same frame, so
			// this waits until _content exists.
			while (_content == null)
			{
				yield return 0;
			}
			m_issecond = is_second;
			_content.text = tip_conten;
			yield return 0;
		}

		IEnumerator ShowTip(string tip_conten, int event_id, ESaveType P_SaveType, bool is_second)
		{
			while (_content == null)
			{
				yield return 0;
			}
			m_issecond = is_second;
			_content.text = tip_conten;
			m_event_id = event_id;
			m_SaveType = P_SaveType;
			yield return 0;
		}
	}
}
