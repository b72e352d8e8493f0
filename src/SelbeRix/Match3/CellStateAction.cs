/*
 * Base for the cell state machine's states. A subclass sets State and hooks handlers onto the
 * BeginFrame, TickFrame, EndFrame, Enter and Exit delegates in its constructor. OnEnter stores the
 * parameter, registers each present frame handler with FrameSchedule at its priority, and then
 * runs Enter. OnExit removes those registrations and then runs Exit, so frame handlers run only
 * while the state is active.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class CellStateAction<TParam> : ICellStateAction
        where TParam : class, ICellStateParam
    {
        public System.Action BeginFrame { get; set; }
        public System.Action TickFrame { get; set; }
        public System.Action EndFrame { get; set; }
        public System.Action Enter { get; set; }
        public System.Action Exit { get; set; }

        public CellStateAction(ICell ownerCell)
        {
            OwnerCell = ownerCell;
        }
        public ICell OwnerCell
        {
            get;
            protected set;
        }
        public eCellState State
        {
            get;
            protected set;
        }
        public TParam Param
        {
            get;
            protected set;
        }
        ICellStateParam ICellStateAction.Param
        {
            get { return Param; }
        }

        public void OnEnter(ICellStateParam param)
        {
            // The as cast yields null when the argument is another parameter type, so handlers
            // that read Param need the matching type.
            Param = param as TParam;

            // The delegates are read at this point, so a handler added after entering takes effect
            // only on the next entry.
            if (BeginFrame != null)
                _beginHandle = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.CellBeginFrame, BeginFrame);

            if (TickFrame != null)
                _tickHandle = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.CellTickFrame, TickFrame);

            if (EndFrame != null)
                _endHandle = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.CellEndFrame, EndFrame);

            if (Enter != null)
                Enter();
        }
        public void OnExit()
        {
            // Each handle is cleared after removal, so a second OnExit does nothing for it.
            if (_beginHandle != null)
            {
                _beginHandle.Remove();
                _beginHandle = null;
            }

            if (_tickHandle != null)
            {
                _tickHandle.Remove();
                _tickHandle = null;
            }

            if (_endHandle != null)
            {
                _endHandle.Remove();
                _endHandle = null;
            }

            if (Exit != null)
                Exit();
        }

        private IFrameActionIndex _beginHandle;
        private IFrameActionIndex _tickHandle;
        private IFrameActionIndex _endHandle;
    }
}
