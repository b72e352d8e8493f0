// Stand-in for XNode's NodeGraph: the asset holding a graph's nodes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        public T AddNode<T>() where T : Node => AddNode(typeof(T)) as T;

        public virtual Node AddNode(Type type)
        {
            var node = (Node)CreateInstance(type);
            node.graph = this;
            nodes.Add(node);
            return node;
        }

        /// <summary>A copy of the node, in this graph, with the same field values and no connections.</summary>
        public virtual Node CopyNode(Node original)
        {
            var node = Instantiate(original);
            node.graph = this;
            nodes.Add(node);
            return node;
        }

        /// <summary>Once the asset is read: each node gets this graph, and the connections its data names.</summary>
        void OnEnable()
        {
            foreach (var node in nodes)
            {
                if (node == null || node.graph != null) continue;
                node.graph = this;
                node.LinkConnections();
            }
        }

        public virtual void RemoveNode(Node node)
        {
            node.ClearConnections();
            nodes.Remove(node);
        }
    }
}
