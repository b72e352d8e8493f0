/*
 * Keeps one background-music instance from AudioManager, created by name with a fade-over and set
 * to loop. Stop, pause, fade and end requests are forwarded to it, and do nothing while no
 * instance exists.
 */
using UnityEngine;

namespace SelbeRix.Common
{
	/// <summary>
	/// 管理场景中的背景音乐
	/// </summary>
	public class BgAudioManager :  MonoBehaviourSingleton<BgAudioManager>
	{
		AudioInstance m_BgAudio;
		string m_name;
		public void CreateBgAudio(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			m_name = name;
			// isImmediatelyChange false lets a running track fade out first. Play during the fade
			// returns false but records the request, so the new track starts once it loads.
			m_BgAudio = AudioManager.GetInstance().CreateMusic (name, 0f, false);
			if (null != m_BgAudio) {
				m_BgAudio.loop = true;
				m_BgAudio.Play ();
			}
		}

		public void StopBgAudio()
		{
			if (null != m_BgAudio) {
				m_BgAudio.Stop ();
			}
		}

		public void PauseBgAudio()
		{
			if (null != m_BgAudio) {
				m_BgAudio.Pause ();
			}
		}

		public void UnPauseBgAudio()
		{
			if (null != m_BgAudio) {
				m_BgAudio.UnPause ();
			}
		}

		public void GradualStopBgAudio()
		{
			if (null != m_BgAudio) {
				m_BgAudio.AutoStop (1.7f);
			}
		}

		public void PlayEndBgAudio()
		{
			if (null != m_BgAudio) {
				m_BgAudio.PlayEnd ();
			}
		}

		public float volume{
			set{
				if (null == m_BgAudio)
				{
					// Reading or setting the volume before any track exists creates one from the
					// last name. With no name yet, CreateBgAudio returns early and the getter
					// yields 0.
					CreateBgAudio(m_name);
				}
				if (null != m_BgAudio)
				{
					m_BgAudio.volume = value;
				}
			}
			get{
				if (null == m_BgAudio)
				{
					CreateBgAudio(m_name);
				}
				if (null != m_BgAudio)
				{
					return m_BgAudio.volume; 
				}
				return 0f;
            }
		}
	}
}
