/*
 * Loads audio clips by key and hands each caller its own copy. The first load keeps an
 * instantiated copy as a template in mAudioMap, and later requests get either a returned clip from
 * the cache or a fresh copy of the template. Callbacks go through ActionLoadCompleteDel, which
 * counts delivered clips as active. AddCache takes clips back, and a key left with no active clips
 * is marked useless until ClearUseless destroys its template and cached copies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SelbeRix.Common;

namespace SelbeRix.Common.Resource
{
	/// <summary>
	/// Receives the requested key and the clip, which is null when the load failed or the key was
	/// empty.
	/// </summary>
	public delegate bool AudioComplete(string key,AudioClip clip);
	class AudioResMgr : MonoBehaviourSingleton<AudioResMgr>
	{
		protected Dictionary<string, AudioClip> mAudioMap = new Dictionary<string, AudioClip>();
		protected CommonCounter<string, AudioClip> mActiveCounter = new CommonCounter<string, AudioClip>();
		protected CommonCounter<string, AudioClip> mCacheCounter = new CommonCounter<string, AudioClip>();
		protected List<string> mUselessList = new List<string>();
		/// <summary>
		/// Awake sets this to 2 through the cacheMaxCount setter, which also passes it on to
		/// mCacheCounter.
		/// </summary>
		protected int mCacheMaxCount = 2;
		private void Awake()
		{
            cacheMaxCount = 2;
		}
		public void LoadRes(string key,AudioComplete fun)
		{
			if (string.IsNullOrEmpty(key))
			{
                ActionLoadCompleteDel(fun, key, null);
				return;
			}
            AudioClip clip = GetAudioClip(key);
			if (null == clip)
			{
				// The key "click" becomes "arts/audio/click.mp3". This load is asynchronous, so
				// the callback comes later, while a cache or template hit calls back before
				// LoadRes returns.
				var url = string.Format("arts/audio/{0}.mp3", key);
                ResourceManagerEx.instance.LoadAsync<AudioClip>(url,
                    (AudioClip prefab, int code) => {
						if (null == prefab)
						{
                            ActionLoadCompleteDel(fun, key, null);
							return;
						}
						// The loaded asset is copied and the copy becomes the template. The caller
						// then gets a second copy through GetAudioClip, never the template itself.
						var obj = GameObject.Instantiate(prefab);
                        obj.name = string.Format("_t_{0}", key);
						AddTemplete(key, obj);
                        clip =  GetAudioClip(key);
                        ActionLoadCompleteDel(fun, key, clip);
					});
			}
			else
			{
                ActionLoadCompleteDel(fun, key, clip);
			}
		}
		protected void AddTemplete(string key, AudioClip clip)
		{
			if (string.IsNullOrEmpty(key) || null == clip)
			{
				return;
			}
			// An existing template for the key wins, and the new copy is not stored.
			if (mAudioMap.ContainsKey(key))
			{
				return;
			}
			mAudioMap.Add(key, clip);
		}
		
		AudioClip GetAudioClip(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}
			// Returned clips are reused before a new copy of the template is made.
			var ret = mCacheCounter.PopupValue(key);
			if (null != ret)
			{
				return ret;
			}
			mAudioMap.TryGetValue(key, out ret);
			if (null == ret)
			{
				return null;
			}
			return GameObject.Instantiate(ret);
		}

        void ActionLoadCompleteDel(AudioComplete fun, string key, AudioClip clip)
        {
            if (null == fun)
            {
                return;
            }
            // If the callback throws, the error is logged and the clip is parked in the cache
            // instead of being counted as active.
            try{
                fun(key, clip);
            }
            catch (System.Exception ex) {
                DebugWrapper.GetInstance().LogError(ex.ToString());
                mCacheCounter.AddValue(key, clip, false, true);
                return;
            }

            if (clip == null)
            {
                return;
            }
        
            // A delivered clip counts as active, and its key stops being useless.
            mActiveCounter.AddValue(key, clip, false, true);
            if (mUselessList.Contains(key))
            {
                mUselessList.Remove(key);
            }
        }
		public void AddCache(string key, AudioClip clip)
		{
			if (null == clip)
			{
				return ;
			}
			// A clip with no key can't be found again, so it is destroyed.
			if (string.IsNullOrEmpty(key))
			{
				GameObject.Destroy(clip);
				return;
			}
			clip.name = key;
			mCacheCounter.AddValue(key, clip, true, true);
			// When the active count for the key drops to 0 or below, the key is listed as useless,
			// and ClearUseless can then purge it.
			var count = mActiveCounter.RemoveValue(clip.name, clip);
			if (count <= 0 && !mUselessList.Contains(key))
			{
				mUselessList.Add(key);
			}
		}
		public int cacheMaxCount
		{
			get{
				return mCacheMaxCount;
			}
			set{
				mCacheMaxCount = value;
				mCacheCounter.maxCount = mCacheMaxCount;
			}
		}
		protected void DestoryCache(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			var list = mCacheCounter.GetList(key, false);
			// The list is taken before RemoveType so its clips can still be destroyed afterwards.
			mCacheCounter.RemoveType(key);
			if (null == list)
			{
				return;
			}
			for (int i = list.Count - 1; i >= 0; i--)
			{
				GameObject.DestroyImmediate(list[i]);
			}
			list.Clear();
		}
		protected void DestoryTemplete(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			AudioClip clip = null;
			if (!mAudioMap.TryGetValue(key, out clip))
			{
				return;
			}
			if (null == clip)
			{
				return;
			}
			mAudioMap.Remove(key);
			// The true argument lets Unity destroy the clip even when it is an asset.
			GameObject.DestroyImmediate(clip, true);
		}
		public void ClearUseless(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			if (!mUselessList.Contains(key))
			{
				return;
			}
			DestoryTemplete(key);
			DestoryCache(key);
			mUselessList.Remove(key);
		}
		public void ClearAllUseless()
		{
			// Walks backwards because ClearUseless removes each key from mUselessList.
			for (int i = mUselessList.Count - 1; i >= 0; i--)
			{
				ClearUseless(mUselessList[i]);
			}
			mUselessList.Clear();
		}
	}
}
