/*
 * Dialog reference graph whose add and copy overrides only defer to NodeGraph, so, unlike
 * CharacterGraph, it makes no CreateDataNode call on its nodes.
 */
using UnityEngine;
using XNode;
using System;
using SelbeRix.Config;

namespace TaskLogic
{
    [CreateAssetMenu]
    public class DialogRefGraph : NodeGraph
    {
        public DialogRefGraph()
        {
        }

        public override Node AddNode(Type type)
        {
            return base.AddNode(type);
        }

        public override Node CopyNode(Node original)
        {
            return base.CopyNode(original);
        }
    }
}
