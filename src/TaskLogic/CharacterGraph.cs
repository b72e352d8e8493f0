/*
 * Character graph asset that runs CreateDataNode on every node it adds or copies, so each new or
 * duplicated node sets up its own data. Both overrides cast the result to CharNodeBase, so node
 * types placed in this graph are expected to derive from it.
 */
using UnityEngine;
using XNode;
using System;
using SelbeRix.Config;

namespace TaskLogic
{
    [CreateAssetMenu]
    public class CharacterGraph : NodeGraph
    {
        public CharacterGraph()
        {

        }

        public override Node AddNode(Type type)
        {
            PBGUIDCreateRequest request = new PBGUIDCreateRequest();
            var node = base.AddNode(type) as CharNodeBase;
            node.CreateDataNode();
            return node;
        }

        /// <summary>
        /// A copy also gets CreateDataNode; CharExpressionNode's hook creates its list only when
        /// null, so a copied list survives.
        /// </summary>
        public override Node CopyNode(Node original)
        {
            var node = base.CopyNode(original) as CharNodeBase;
            node.CreateDataNode();
            return node;
        }
    }
}
