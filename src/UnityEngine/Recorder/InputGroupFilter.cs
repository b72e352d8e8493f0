/*
 * Pairs a group title with its list of InputFilter entries.
 */
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder
{
    public struct InputGroupFilter
    {
        public string title;
        public System.Collections.Generic.List<InputFilter> typesFilter;
    }
}
