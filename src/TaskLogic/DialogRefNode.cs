/*
 * Dialog node that also stores a hidden reference id and a summary string; nothing here reads
 * either field.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;

namespace TaskLogic
{
    [NodeTint ("#EEFF99AA")]
    [NodeWidth(600)]
    [CreateNodeMenu("Dialog/Create Dialog Ref")]
    public class DialogRefNode : DialogNode
    {
        [HideInInspector]
        public int _refId;

        [HideInInspector]
        public string _summary;

        public DialogRefNode()
        {
        }
    }
}
