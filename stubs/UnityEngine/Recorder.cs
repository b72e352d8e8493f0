// Stands in for Unity's Recorder package: the type and namespace that src/UnityEngine/Recorder names.
namespace UnityEngine.Recorder.Base { }

namespace UnityEngine.Recorder.Input
{
    public class InputFilter { }
}
