/*
 * A FrameDueAction that does nothing on start or termination, so it only waits for the given
 * number of frames.
 */
namespace SelbeRix.Match3.Display
{
    public class EmptyAction : FrameDueAction
    {
        public EmptyAction(int dueFrame)
        {
            _dueFrame = dueFrame;
        }


        public override void Start()
        {
            return;
        }


        public override void Terminate()
        {
            return;
        }
    }
}
