using System.Collections.Generic;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix
{
    /// <summary>
    /// Hands out pooled ParticleInstances and takes them back, at once or after a delay that lets
    /// the effect finish playing.
    /// </summary>
    public class ParticleManager : MonoBehaviourSingleton<ParticleManager>
    {
        private Stack<ParticleInstance> _free = new Stack<ParticleInstance>();
        private List<KeyValuePair<float, ParticleInstance>> _delayed = new List<KeyValuePair<float, ParticleInstance>>();

        public ParticleInstance GetParticleInstance(string name, EParticleType type, int layer)
        {
            ParticleInstance pi = null;
            while (pi == null && _free.Count > 0)
            {
                pi = _free.Pop();
            }
            if (pi == null)
            {
                pi = new GameObject().AddComponent<ParticleInstance>();
                pi.transform.SetParent(transform, false);
            }
            pi.gameObject.name = string.Format("{0}_PI", name);
            pi.gameObject.SetActive(true);
            pi.Load(name, type, layer);
            return pi;
        }

        public ParticleInstance GetParticleInstance(string name, EParticleType type, int layer, Vector3 pos, Transform parent = null)
        {
            ParticleInstance pi = GetParticleInstance(name, type, layer);
            if (parent != null)
            {
                pi.SetParent(parent);
            }
            pi.SetPostion(pos);
            return pi;
        }

        /// <summary>
        /// unFollow takes the effect off the object it follows now, so it finishes where it is
        /// even if that object goes away. A later call replaces an earlier pending one.
        /// </summary>
        public void AddCache(ParticleInstance pi, float delay = 0f, bool unFollow = true)
        {
            if (pi == null)
                return;
            if (unFollow)
            {
                pi.SetParent(transform);
            }
            _delayed.RemoveAll(x => x.Value == pi);
            if (delay > 0f)
            {
                _delayed.Add(new KeyValuePair<float, ParticleInstance>(Time.time + delay, pi));
            }
            else
            {
                Recycle(pi);
            }
        }

        private void Recycle(ParticleInstance pi)
        {
            if (pi == null || !pi.gameObject.activeSelf)
                return;
            pi.Clear();
            pi.gameObject.SetActive(false);
            pi.transform.SetParent(transform, false);
            _free.Push(pi);
        }

        void Update()
        {
            for (int i = _delayed.Count - 1; i >= 0; i--)
            {
                if (_delayed[i].Key <= Time.time)
                {
                    ParticleInstance pi = _delayed[i].Value;
                    _delayed.RemoveAt(i);
                    Recycle(pi);
                }
            }
        }
    }
}
