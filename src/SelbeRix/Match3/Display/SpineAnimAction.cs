/*
 * Plays a named animation on the owner's AnimController. It ends once that controller has no
 * animation, has switched to a different one, or reports Finished.
 */
using System;
namespace SelbeRix.Match3.Display
{
    public class SpineAnimAction : DueAction
    {
        public DisplayObject Owner;
        string _animName;
        bool _loop;
        Action<string> _evtHandle;


        public SpineAnimAction(string animName, bool loop, Action<string> evtHandle = null)
        {
            _animName = animName;
            _loop = loop;
            _evtHandle = evtHandle;
        }

        public override void Start()
        {
            Owner.AnimController.DoAnim(_animName, _loop, _evtHandle);
        }

        public override bool CheckEndEveryFrame()
        {
            string animName = Owner.AnimController.AnimName;
            // Names are compared exactly, so another action starting a different animation ends
            // this one at its next check.
            return string.IsNullOrEmpty(animName) || !animName.Equals(_animName) || Owner.AnimController.Finished;
        }

        public override void Terminate()
        {
            
        }
    }
}
