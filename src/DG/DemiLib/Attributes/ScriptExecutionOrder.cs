/*
 * Attribute carrying an integer order value, set once through its constructor.
 */
using System;

namespace DG.DemiLib.Attributes
{
    public class ScriptExecutionOrder : Attribute
    {
        public int order = 0;
        public ScriptExecutionOrder(int order)
        {
            this.order = order;
        }
    }
}
