/*
 * Hands out AudioInstance objects for music and sound and groups them by type under one root
 * object that survives scene loads. Sound requests reuse instances from mFakeAudioList, which
 * AddCache fills when a sound ends, before taking new ones from the pool. Music requests reuse the
 * first registered music instance when there is one. Create then loads the clip name and applies
 * the stored volume and spatial setting. The clear, pause and unpause methods walk a snapshot of
 * each type's instances.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SelbeRix.Common
{
    public class AudioManager : MonoBehaviourSingleton<AudioManager>
    {
        public enum EAudioType
        {
            Music_Type,
            Sound_Type,
        }

        public enum EAudioSpatialType
        {
            ThreeDAudio = 0,//3d
            TwoDAudio,//2d
        }

        protected Transform mRootTran;
        /// <summary>
        /// Created on first use and marked DontDestroyOnLoad, so instances parented to it survive
        /// scene changes.
        /// </summary>
        protected Transform rootTran
        {
            get
            {
                if (null == mRootTran)
                {
                    var audioRoot = new GameObject("Audio_Root");
                    DontDestroyOnLoad(audioRoot);
                    mRootTran = audioRoot.transform;
                }
                return mRootTran;
            }
        }
        MonoBehaviourPool<AudioInstance> mAudioPool = new MonoBehaviourPool<AudioInstance>();
        CommonCounter<EAudioType,AudioInstance> mAudioList = new CommonCounter<EAudioType, AudioInstance>();
        /// <summary>
        /// Holds finished sound instances waiting for reuse. AddCache adds each instance at most
        /// once, and GetAudioInstance takes from the front.
        /// </summary>
        List<AudioInstance> mFakeAudioList = new List<AudioInstance>();
        float mSoundVolume = 1;
        /// <summary>
        /// Music starts at half volume and sound at full volume until ChangeAudioVolume sets both
        /// to one value.
        /// </summary>
        float mMusicVolume = .5f;
        public float soundVolume
        {
            get{
                return mSoundVolume;
            }
            set{
                mSoundVolume = value;
                if (mSoundVolume < 0)
                {
                    mSoundVolume = 0;
                }
                if (mSoundVolume > 1)
                {
                    mSoundVolume = 1;
                }
            }
        }
        /// <summary>
        /// Read-only here. ChangeAudioVolume is the only code that changes mMusicVolume, and it
        /// clamps the value first.
        /// </summary>
        public float musicVolume
        {
            get{
                return mMusicVolume;
            }
        }
        float mGradualTime = 3;
        /// <summary>
        /// With isImmediatelyChange false, the running music instance fades out over mGradualTime
        /// (3 s) before the new name loads. With true, AudioInstance.Create handles the name
        /// straight away.
        /// </summary>
        public AudioInstance CreateMusic(string audioName, float gradualTime, bool isImmediatelyChange)
        {
            return Create(audioName, EAudioType.Music_Type, isImmediatelyChange, EAudioSpatialType.TwoDAudio);
        }
        public AudioInstance CreateSound(string audioName, EAudioSpatialType audioSpatialType = EAudioSpatialType.TwoDAudio)
        {
            return Create(audioName, EAudioType.Sound_Type, true, audioSpatialType);
        }
        /// <summary>
        /// Volume and spatial settings are applied after the load request. If the clip is already
        /// cached, AudioResMgr calls back at once, but nothing sounds because Init cleared the play
        /// request, so these values are in place before the caller's Play.
        /// </summary>
        AudioInstance Create(string audioName, EAudioType audioType, bool isImmediatelyChange,EAudioSpatialType audioSpatialType)
        {
            var audio = GetAudioInstance(audioType, isImmediatelyChange);
            if (null==audio)
            {
                return null;
            }
                
            audio.Create(audioName, audioType);
            if (audioType == EAudioType.Music_Type)
            {
                audio.volume = mMusicVolume;
            }
            else
            {
                audio.volume = mSoundVolume;
            }

            if (audioSpatialType == EAudioSpatialType.ThreeDAudio)
            {
                // 1 makes spatialBlend fully 3D, and 0 keeps it 2D.
                audio.SpatialType = 1;
            }
            else
            {
                audio.SpatialType = 0;
            }
            return audio;
        }

        /// <summary>
        /// Music example: with a track playing and isImmediatelyChange false, AutoStop starts its
        /// fade, then Init and the caller's Create only queue the new name, which OnAudioStopEnd
        /// loads after the fade. Init runs on every returned instance, reused or new, before it is
        /// registered under its type.
        /// </summary>
        AudioInstance GetAudioInstance(EAudioType audioType, bool isImmediatelyChange)
        {
            AudioInstance ret = null;
            if (EAudioType.Music_Type == audioType)
            {
                var list = mAudioList.GetList(audioType, false);
                if (null != list && list.Count > 0)
                {
                    ret = list[0];
                    if (null != ret && !isImmediatelyChange)
                    {
                        ret.AutoStop(mGradualTime);
                    }
                }
            }
            else
            {
                if (mFakeAudioList.Count > 0)
                {
                    ret = mFakeAudioList[0];
                    mFakeAudioList.RemoveAt(0);
                }
            }
            if (null == ret)
            {
                // New pool instances are parented under the root here. Reused sound instances
                // already are, since AddCache put them there.
                ret = mAudioPool.GetMonoBehaviour();
                ret.transform.parent = rootTran;
            }
            ret.Init();
            mAudioList.AddValue(audioType, ret, false, true);
            return ret;
        }
        public void AddCache(AudioInstance audio)
        {
            if (null == audio)
            {
                return;
            }
            // Clear stops the source and drops the clip before the object is reparented and
            // deactivated. The Contains check keeps an instance from being queued twice.
            audio.Clear();
            audio.transform.parent = rootTran;
            audio.gameObject.SetActive(false);
            if (!this.mFakeAudioList.Contains(audio))
            {
                this.mFakeAudioList.Add(audio);
            }
        }
        /// <summary>
        /// One value sets both sound and music volume. At 0 the AudioListener is paused globally,
        /// and it is resumed when the volume rises from 0. Calling this also sets the volume of the
        /// current music instance, if one exists.
        /// </summary>
        public void ChangeAudioVolume(float volume)
        {
            if (volume < 0)
            {
                volume = 0;
            }
            if (volume > 1)
            {
                volume = 1;
            }
            this.soundVolume = volume;
            var musicList = mAudioList.GetList(EAudioType.Music_Type, false);
            var item = (null != musicList && musicList.Count > 0) ? musicList[0] : null;
            if (item != null)
            {
                if (item.volume <= 0f && volume > 0f)
                {
                    AudioListener.pause = false;
                }
                if (volume <= 0f)
                {
                    AudioListener.pause = true;
                }
                item.volume = volume;
            }
            this.mMusicVolume = volume;
        }
        public void ClearAllAudio()
        {
            // Casting 0 and 1 covers the two EAudioType members, Music_Type and Sound_Type. The
            // bound of 2 matches that member count.
            for (int i = 0; i < 2; i++)
            {
                ClearType((EAudioType)i);
            }
        }
        public void ClearType(EAudioType type)
        {
            List<AudioInstance> list = GetAudioleList(type);
            if (null == list || list.Count < 1)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                // Music instances are only cleared in place. Sound instances go through AddCache,
                // which also deactivates them and queues them for reuse.
                if (EAudioType.Music_Type == type)
                {
                    if (null != list[i])
                    {
                        list[i].Clear();
                    }
                    continue;
                }
                AddCache(list[i]);
            }
        }
        public void PauseAllAudio()
        {
            for (int i = 0; i < 2; i++)
            {
                PauseType((EAudioType)i);
            }
        }
        public void PauseType(EAudioType type)
        {
            List<AudioInstance> list = GetAudioleList(type);
            if (null == list || list.Count < 1)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (null == list[i])
                {
                    continue;
                }
                list[i].Pause();
            }
        }
        public void UnPauseAllAudio()
        {
            for (int i = 0; i < 2; i++)
            {
                UnPauseType((EAudioType)i);
            }
        }
        public void UnPauseType(EAudioType type)
        {
            List<AudioInstance> list = GetAudioleList(type);
            if (null == list || list.Count < 1)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (null == list[i])
                {
                    continue;
                }
                list[i].UnPause();
            }
        }
        /// <summary>
        /// Builds a fresh list on every call, so the clear and pause loops work on a snapshot
        /// rather than on the counter's own list.
        /// </summary>
        List<AudioInstance> GetAudioleList(EAudioType type)
        {
            var ret = new List<AudioInstance>();
            CommonUtils.CopyFrom(ret, mAudioList.GetList(type, false), true);
            return ret;
        }

        public void PlaySound(string audioName, float delayTime = 0f, bool isLoop = false, float durationTime = 0f)
        {
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            var audioInstance = CreateSound(audioName);
            if (null == audioInstance)
            {
                return;
            }
            
            // Delay and loop are set before Play because, if the clip is already loaded, Play
            // starts it at once with these values.
            audioInstance.delayTime = delayTime;
            if (isLoop)
            {
                // durationTime is stored only for looping sounds. A positive value makes a later
                // Create on this instance cancel the pending Stop timer.
                audioInstance.durationTime = durationTime;
            }
            audioInstance.loop = isLoop;
            
            audioInstance.Play();
        }
        private void Update()
        {
            // Calls the pool's Update once per frame.
            mAudioPool.Update();
        }
    }
}
