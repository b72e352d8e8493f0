/*
 * Schedules a callback on this shared object's coroutines, to run now or after a delay in scaled
 * game time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SelbeRix.Common
{
    /// <summary>
    /// Runs delayed calls for objects that cannot run coroutines themselves.
    /// </summary>
    public class GlobalCoroutine : MonoBehaviourSingleton<GlobalCoroutine>
    {
        public void Run(Action action, float delay)
        {
            StartCoroutine(RunLater(x => action(), delay, null));
        }

        public void Run(Action<object> action, float delay, object arg)
        {
            StartCoroutine(RunLater(action, delay, arg));
        }

        private IEnumerator RunLater(Action<object> action, float delay, object arg)
        {
            // A delay of 0 or less runs the action inside StartCoroutine, before Run returns.
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            action(arg);
        }
    }
}
