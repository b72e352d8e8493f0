/*
 * Wraps one AudioSource on its own GameObject and moves a clip through loading, playing, ending
 * and reuse. Create records a clip name and asks AudioResMgr to load it. OnAudioLoaded attaches
 * the clip only if the key still matches the current name, then starts it if Play was already
 * requested, so Play and loading can finish in either order. Update watches a started source and,
 * once it stops on its own, calls PlayEnd, which returns the clip to AudioResMgr and, for sounds,
 * the instance to AudioManager. AutoStop instead fades the current clip out, loads the queued name
 * and fades it back in.
 */
using UnityEngine;
using System;
using SelbeRix.Common.Resource;

namespace SelbeRix.Common
{
	public class AudioInstance : MonoBehaviour
	{
		AudioSource mAudioSource = null;
		AudioManager.EAudioType mAudioType;
		string mAudioName = string.Empty;

		/// <summary>
		/// mPlayed records that Play was requested with IsPlay on, so a clip that finishes loading
		/// later still starts. mIsPlayed records that the source was actually started, and Update watches it
		/// for the end of playback.
		/// </summary>
		bool mPlayed = false;
		bool mIsPlayed = false;
		bool mIsLoop = false;
		int mPlayTimes = 0;
		float mDuration = -1f;
		float mDelayTime = 0f;

		private bool m_IsPlay = true;
		public bool IsPlay
		{
			get{ return m_IsPlay; }
			set{ m_IsPlay = value; }
		}
		/// <summary>
		/// Init runs before ClearAudioClip, so mAudioName is already empty when the clip is handed
		/// over, and AudioResMgr.AddCache destroys a clip that arrives with an empty key instead of
		/// caching it.
		/// </summary>
		public void Clear()
		{
			if (null!=mAudioSource)
			{
				mAudioSource.Stop();
			}
			Init();
			ClearAudioClip();
		}
		/// <summary>
		/// Resets only the per-play settings. playTimes, volume, the queued name in mWillLoadName,
		/// mIsPlayed and the auto-stop flag keep their values. Assigning loop here also creates the
		/// AudioSource if there is none yet.
		/// </summary>
		public void Init()
		{
			mAudioName = string.Empty;
			loop = false;
			mDelayTime = 0f;
			mPlayed = false;
			mDuration = -1f;
		}

		/// <summary>
		/// The value goes to spatialBlend, where 0 is fully 2D and 1 is fully 3D. AudioManager only
		/// passes 0 or 1.
		/// </summary>
		public int SpatialType
		{
			set {
				if (null!=AudioSrc)
				{
					AudioSrc.spatialBlend = value;
				}
			}
		}
		/// <summary>
		/// Sets the source's minDistance, the distance within which a 3D source plays at full
		/// volume.
		/// </summary>
		public int TreeDDistance
		{
			set {
				if (null!=AudioSrc)
				{
					AudioSrc.minDistance = value;
				}
			}
		}

		GameObject m_Root;
		protected Transform mTran;
		public Transform tran
		{
			get{
				if(null==mTran)
				{
					mTran = this.transform;
				}
				return mTran;
			}
		}
		GameObject root
		{
			get{
				if (null==m_Root)
				{
					m_Root = this.gameObject;
				}
				return m_Root;
			}
		}
		
		float mVolume = 1f;
		/// <summary>
		/// Reading AudioSrc creates the source when it is missing, so in practice the getter
		/// returns mVolume. The setter clamps, so 1.4 becomes 1 and -0.2 becomes 0. The fades write
		/// the source volume directly and leave mVolume as their target.
		/// </summary>
		public float volume
		{
			get{
				if (null!=AudioSrc)
				{
					return mVolume;
				}
				return -1f;
			}
			set{
				float _value = value;
				if (_value<0f)
				{
					_value=0f;
				}
				if (_value>1f)
				{
					_value=1f;
				}
				if(null!=AudioSrc)
				{
					AudioSrc.volume = _value;
					mVolume = _value;
				}
			}
		}
		
		public bool loop
		{
			set{
				mIsLoop = value;
				if (null!=AudioSrc)
				{
					AudioSrc.loop = mIsLoop;
				}
			}
		}
		
		public float durationTime
		{
			get{
				return mDuration;
			}
			set{
				mDuration = value;
			}
		}
		
		public float delayTime
		{
			set{
				mDelayTime = value;
			}
		}
		
		/// <summary>
		/// Reparents the instance and snaps it to the parent's origin. AttachTransform does the
		/// same with an offset.
		/// </summary>
		public Transform parent
		{
			set{
				if(null!=tran)
				{
					tran.parent = value;
					tran.localPosition = Vector3.zero;
				}
			}
		}
		
		public int playTimes
		{
			get{
				return mPlayTimes;
			}
			set{
				mPlayTimes = value;
			}
		}
		
		public Vector3 pos
		{
			set{
				if(null!=tran)
				{
					tran.position = value;
				}
			}
		}
		
		/// <summary>
		/// Adds the AudioSource on first access with playOnAwake off, so a clip only sounds when
		/// Play or PlayDelayed is called.
		/// </summary>
		AudioSource AudioSrc
		{
			get{
				if (null==mAudioSource)
				{
					mAudioSource = root.AddComponent<AudioSource>();
					mAudioSource.playOnAwake = false;
				}
				return mAudioSource;
			}
		}
		public AudioManager.EAudioType audioType
		{
			get{return mAudioType;}
		}
		public bool AttachTransform(Transform attchTran, Vector3 offPos)
		{
			if(null==attchTran)
			{
				return false;
			}
			tran.parent = attchTran;
			tran.localPosition = offPos;
			return true;
		}
		string mWillLoadName = string.Empty;
		bool mbAutoStop = false;
		/// <summary>
		/// When no fade is running and no clip is loaded, the name is loaded at once. Otherwise it
		/// is only queued in mWillLoadName: a scheduled duration stop is cancelled, and a clip that
		/// has started is ended through PlayEnd before the load. During an AutoStop fade,
		/// OnAudioStopEnd loads the queued name later.
		/// </summary>
		public bool Create(string audioName, AudioManager.EAudioType type)
		{
			if (string.IsNullOrEmpty(audioName))
			{
				return false;
			}
			mAudioType = type;
			mWillLoadName = audioName;
			if (!mbAutoStop
			    && (null==mAudioSource || null == mAudioSource.clip))
			{
				Create();
				return true;
			}
			
			if (mDuration >0)
			{
				vp_Timer.Cancel(Stop);
			}
			
			if (mIsPlayed && !mbAutoStop)
			{
				PlayEnd();
				Create();
			}
			return true;
		}
		/// <summary>
		/// Moves the queued name into mAudioName before loading, so OnAudioLoaded accepts only the
		/// result for this name and drops a late result for an earlier one. With an empty queue it
		/// does nothing.
		/// </summary>
		bool Create()
		{
			if(string.IsNullOrEmpty(mWillLoadName))
			{
				return false;
			}
			mAudioName = mWillLoadName;
			mWillLoadName = string.Empty;
			AudioResMgr.GetInstance().LoadRes(mAudioName, OnAudioLoaded);
			return true;
		}
		/// <summary>
		/// A false result only means the clip isn't loaded or a fade is running. mPlayed is already
		/// set, so the clip still starts when OnAudioLoaded runs.
		/// </summary>
		public bool Play()
		{
			mPlayed = m_IsPlay;
			if (mbAutoStop || !m_IsPlay)
			{
				return false;
			}
			if (null==mAudioSource || null == mAudioSource.clip)
			{
				return false;
			}
			PlayAudio();
			return true;
		}
		void PlayAudio()
		{
			if (null==mAudioSource || null == mAudioSource.clip || !mPlayed)
			{
				return ;
			}
			// With playTimes 3 and a 2 s clip, mDuration is 6 and Stop is scheduled 6 s later,
			// which cuts a looped clip after three passes.
			if (mPlayTimes>0)
			{
				mDuration = mPlayTimes*mAudioSource.clip.length;
				vp_Timer.In(mDuration, Stop);
			}
			PlayAudioSrc(mDelayTime);
		}
		/// <summary>
		/// Unity only calls this while the GameObject is active, which is why OnAudioLoaded
		/// activates it. A looping source keeps isPlaying true, so it doesn't end here until Stop
		/// is called.
		/// </summary>
		void Update()
		{
			if (null==mAudioSource || null == mAudioSource.clip || !mIsPlayed)
			{
				return ;
			}
			// A paused source isn't playing either, but it hasn't ended.
			if (!mAudioSource.isPlaying && !mPaused)
			{
				PlayEnd();
				mIsPlayed = false;
			}
		}
		//延时播放
		bool PlayAudioSrc(float delayTime)
		{
			if (null==mAudioSource || null == mAudioSource.clip)
			{
				return false;
			}
			// PlayDelayed takes its delay in seconds. Exceptions from either call are caught and
			// mIsPlayed is still set, so a source that failed to start is treated as finished by
			// Update on its next frame.
			if (delayTime > 0)
			{
				try{
					mAudioSource.PlayDelayed(delayTime);
				}catch(Exception){}
			}
			else
			{
				try{
					mAudioSource.Play();
				}catch(Exception){}
			}
			mIsPlayed = true;
			return true;
		}
		/// <summary>
		/// Float overload so Stop can be passed as a timer callback, as PlayAudio does.
		/// </summary>
		void Stop(float deltaTime)
		{
			Stop();
		}
		public void Stop()
		{
			if (null!=mAudioSource && null!=mAudioSource.clip)
			{
				mAudioSource.Stop();
			}
		}
		/// <summary>
		/// Pause sets this only when a clip exists, while UnPause clears it in every case.
		/// </summary>
		bool mPaused;
		public void Pause()
		{
			if (null!=mAudioSource && null!=mAudioSource.clip)
			{
				mPaused = true;
				mAudioSource.Pause();
			}
		}
		public void UnPause()
		{
			mPaused = false;
			if (null!=mAudioSource && null!=mAudioSource.clip)
			{
				mAudioSource.UnPause();
			}
		}
		private float mGradualTime = 3;
		private float mPreGradualVolume = 0;
		/// <summary>
		/// Fades from the current volume to 0 over the given time, stepping every 0.03 s. It then
		/// stops the faded clip, returns it to the cache, and loads the queued clip and fades it in
		/// from 0 up to mVolume.
		/// </summary>
		public bool AutoStop(float time)
		{
            mbAutoStop = true;
			mGradualTime = time;
			// Captured before the fade starts, since the fade-out scales from this value down to
			// 0.
			mPreGradualVolume = this.volume;
			vp_Timer.In(0f, OnAudioStopChanged,OnAudioStopEnd,mGradualTime,0.03f);
			return true;
		}
		void OnAudioStopEnd()
		{
			mbAutoStop = false;
			Stop();
			ClearAudioClip();
			// Loads the name that Create queued during the fade. If nothing was queued, no clip is
			// loaded and the fade-in finds no clip to adjust.
			Create();
			mPreGradualVolume = 0;
			vp_Timer.In(0f, OnAudioStartChanged,OnAudioStartEnd,mGradualTime,0.03f);
		}
		void OnAudioStartEnd()
		{
		}
		/// <summary>
		/// mPreGradualVolume is 0 here, so the volume is mVolume times the fraction done. With
		/// mVolume 0.5 and deltaTime 1.5 of 3, it is 0.25.
		/// </summary>
		protected void OnAudioStartChanged(float deltaTime)
		{
			if (null!=mAudioSource && null!=mAudioSource.clip)
			{
				float inter = Mathf.Min(1, deltaTime / mGradualTime);
				float newValue = mPreGradualVolume + (mVolume - mPreGradualVolume) * inter;
				mAudioSource.volume = newValue;
			}
		}
		
		/// <summary>
		/// With a start volume of 0.8, deltaTime 1.5 and mGradualTime 3, inter is 0.5 and the
		/// volume is 0.4. Mathf.Min holds it at 0 once deltaTime passes mGradualTime.
		/// </summary>
		protected void OnAudioStopChanged(float deltaTime)
		{
			if (null!=mAudioSource && null!=mAudioSource.clip)
			{
				float inter = Mathf.Min(1, deltaTime / mGradualTime);
				float newValue = mPreGradualVolume * (1 - inter);
				mAudioSource.volume = newValue;
			}
		}
		/// <summary>
		/// Music instances keep their GameObject and only lose the clip. Sound instances go to
		/// AudioManager.AddCache, which clears and deactivates them for reuse.
		/// </summary>
		public void PlayEnd()
		{
			ClearAudioClip();
			if(mAudioType == AudioManager.EAudioType.Sound_Type)
			{
				AudioManager.GetInstance().AddCache(this);
			}
		}
		void ClearAudioClip()
		{
			if (null!=mAudioSource && null!=mAudioSource.clip)
			{
				AudioResMgr.GetInstance().AddCache(mAudioName, mAudioSource.clip);
				mAudioSource.clip = null;
			}
		}
		/// <summary>
		/// Activates the GameObject because cached instances are deactivated and Update must run to
		/// spot the end of playback. PlayAudio still waits for a Play request.
		/// </summary>
		bool OnAudioLoaded(string key, AudioClip clip)
		{
			if (string.IsNullOrEmpty(key) || !string.Equals(key,mAudioName))
			{
				return false;
			}
			if (null==clip)
			{
				return false;
			}
			AudioSrc.clip = clip;
			root.SetActive(true);
			PlayAudio();
			return true;
		}
	}
}
