using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Five lifecycle hooks without arguments: Setup, Start, Pause, Resume and Stop.
    /// </summary>
    public interface ILevelListener
    {
        void Setup();
        void Start();
        void Pause();
        void Resume();
        void Stop();
    }
}
