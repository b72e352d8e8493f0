/*
 * Plays one-shot sound effects through AudioManager and tracks only the most recent one. A mute
 * switch applies to every effect created later.
 */
using UnityEngine;

namespace SelbeRix.Common
{
	/// <summary>
	/// 管理场景中的音效
	/// </summary>
	public class EffAudioManager :  MonoBehaviourSingleton<EffAudioManager>
	{
		AudioInstance m_EffAudio;
		/// <summary>
		/// Copied into each new effect as IsPlay, so a pause set before CreateEffAudio keeps the
		/// next effect silent.
		/// </summary>
		bool m_Play_Sound = true;
		public void CreateEffAudio(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			m_EffAudio = AudioManager.GetInstance().CreateSound (name);
			if (null != m_EffAudio) {
				m_EffAudio.loop = false;
				m_EffAudio.IsPlay = m_Play_Sound;
				m_EffAudio.Play ();
			}
		}

		public void StopEffAudio()
		{
			if (null != m_EffAudio) {
				m_EffAudio.Stop ();
			}
		}

		/// <summary>
		/// Play copies IsPlay into its request at the moment it is called. Clearing IsPlay here
		/// therefore doesn't stop an effect already playing or loading; it only silences later Play
		/// calls.
		/// </summary>
		public void PauseEffAudio()
		{
			if(null != m_EffAudio)
			{
				m_EffAudio.IsPlay = false;
			}
			m_Play_Sound = false;
		}

		public void UnPauseEffAudio()
		{
			if(null != m_EffAudio)
			{
				m_EffAudio.IsPlay = true;
			}
			m_Play_Sound = true;
		}
		
		public void PlayEndEffAudio()
		{
			if (null != m_EffAudio) {
				m_EffAudio.PlayEnd ();
			}
		}

		public float volume{
			set{
				if (null != m_EffAudio)
				{
					m_EffAudio.volume = value;
				}
			}
			get{
				if (null != m_EffAudio)
				{
					return m_EffAudio.volume; 
				}
				return 0f;
            }
		}
	}
}
