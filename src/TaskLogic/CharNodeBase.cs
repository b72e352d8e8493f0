/*
 * Root of the character nodes: CreateDataNode is the public entry point and forwards to the
 * overridable OnCreateDataNode hook, which does nothing here.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;

namespace TaskLogic
{
    [CreateNodeMenu("")]
    public class CharNodeBase : Node
    {
        public CharNodeBase()
        {
        }    

        public void CreateDataNode()
        {
            OnCreateDataNode();
        }

        protected virtual void OnCreateDataNode()
        {
        }
    }
}
