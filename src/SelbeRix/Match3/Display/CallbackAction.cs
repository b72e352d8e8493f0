/*
 * Wraps a callback in an Action that invokes it once on Start and does nothing on Terminate.
 */
using System;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// Execute callback when action start
    /// </summary>
    public class CallbackAction : Action
    {
        /// <summary>
        /// The type is written as System.Action because the plain name Action here resolves to
        /// SelbeRix.Match3.Display.Action.
        /// </summary>
        private System.Action _callback;

        public CallbackAction(System.Action callback)
        {
            _callback = callback;
        }

        public override void Start()
        {
            if (_callback != null)
                _callback();
        }

        public override void Terminate()
        {

        }
    }
}
