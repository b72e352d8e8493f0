/*
 * Each value equals its sample count, so casting to int gives the count directly.
 */
namespace UnityEngine.Recorder.Input
{
    public enum ESuperSamplingCount
    {
        x1 = 1, x2 = 2, x4 = 4, x8 = 8, x16 = 16
    }
}
