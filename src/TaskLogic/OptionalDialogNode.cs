/*
 * A DialogNode subtype with its own tint and width that adds no fields or behaviour.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;

namespace TaskLogic
{
    [NodeTint ("#66CCBBAA")]
    [NodeWidth(560)]
    [CreateNodeMenu("")]
    public class OptionalDialogNode : DialogNode
    {
        public OptionalDialogNode()
        {

        }
    }
}
