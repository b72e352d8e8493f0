/*
 * Base for visual effects played when two bonus chips are swapped. It holds the two cells and a
 * lazily created ActionQueue. Initialize must run before DoSwap, and SwapEffectController calls
 * them in that order. The base DoSwap does nothing; subclasses override it.
 */
using System.Collections.Generic;

namespace SelbeRix.Match3.Display
{
    public abstract class SwapEffect
    {
        private ActionQueue                                 _actionController;
        public ICell                                        Cell0                   { get; set; }
        public ICell                                        Cell1                   { get; set; }
        public ActionQueue                                  ActionController
        {
            get {
                // Created on first access, so Initialize and subclasses always get a queue.
                if(_actionController == null) {
                    _actionController = new ActionQueue();
                }
                return _actionController;
            }
        }

        public virtual void Initialize() {
            ActionController.Initialize();
        }

        public virtual void DoSwap(ICell cell0, List<ICellChip> chips0, ICell cell1, List<ICellChip> chips1, int beginFrame, int dueFrame) {
        }
    }
}
