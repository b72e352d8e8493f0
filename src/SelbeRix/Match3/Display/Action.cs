/*
 * Defines the base action types. DueAction adds a per-frame end check and an optional Update to
 * Start and Terminate, and FrameDueAction ends after a counted number of frames.
 */
namespace SelbeRix.Match3.Display
{
    public abstract class Action
    {
        public abstract void Start();
        public abstract void Terminate();
    }

    public abstract class DueAction : Action
    {
        public abstract bool CheckEndEveryFrame();
        public virtual bool RunInUpdate()
        {
          return true;
        }

        public virtual void Update() { }
    }

    public abstract class FrameDueAction : DueAction
    {
        protected int _pastFrame;
        protected int _dueFrame;

        public FrameDueAction() {
            _pastFrame = 0;
            _dueFrame = 0;
        }

        public override bool CheckEndEveryFrame()
        {
            // The counter rises before the comparison, so a due frame of 0 or 1 ends on the first
            // check, and 20 ends on the twentieth.
            ++_pastFrame;
            return _pastFrame >= _dueFrame;
        }
    }
}
