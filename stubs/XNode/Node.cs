// Stand-in for XNode's Node: ports made from the node type's [Input] / [Output] fields, values passed along
// connections, connection callbacks, and the node attributes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public enum ShowBackingValue { Never, Unconnected, Always }
        public enum ConnectionType { Multiple, Override }
        public enum TypeConstraint { None, Inherited, Strict }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;

            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;

            public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
            }
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class CreateNodeMenuAttribute : Attribute
        {
            public string menuName;
            public CreateNodeMenuAttribute(string menuName) => this.menuName = menuName;
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class NodeTintAttribute : Attribute
        {
            /// <summary>
            /// Keeps the hex text as given; xNode's attribute parses it into a colour and also has
            /// constructors taking red, green and blue.
            /// </summary>
            public string hex;
            public NodeTintAttribute(string hex) => this.hex = hex;
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class NodeWidthAttribute : Attribute
        {
            public int width;
            public NodeWidthAttribute(int width) => this.width = width;
        }

        /// <summary>In a graph asset, a connection from this node's output `port` to the input `to` of `node`.</summary>
        [Serializable]
        public class Connection
        {
            public string port;
            public Node node;
            public string to;
        }

        public NodeGraph graph;
        public List<Connection> connections = new List<Connection>();

        /// <summary>
        /// Built on first use from the field attributes and never serialized; xNode keeps a node's
        /// ports in a serialized dictionary.
        /// </summary>
        Dictionary<string, NodePort> ports;

        /// <summary>The ports of this node (not serialized: a copy of a node starts without connections).</summary>
        Dictionary<string, NodePort> PortMap
        {
            get
            {
                if (ports != null) return ports;
                ports = new Dictionary<string, NodePort>();
                for (var t = GetType(); t != null && t != typeof(Node); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var i = f.GetCustomAttribute<InputAttribute>();
                        var o = f.GetCustomAttribute<OutputAttribute>();
                        if (i != null) ports[f.Name] = new NodePort(f.Name, f.FieldType, NodePort.IO.Input, i.connectionType, i.typeConstraint, this, false);
                        else if (o != null) ports[f.Name] = new NodePort(f.Name, f.FieldType, NodePort.IO.Output, o.connectionType, o.typeConstraint, this, false);
                    }
                }
                return ports;
            }
        }

        public IEnumerable<NodePort> Ports => PortMap.Values;

        public NodePort GetPort(string fieldName) => fieldName != null && PortMap.TryGetValue(fieldName, out var p) ? p : null;

        public NodePort GetInputPort(string fieldName)
        {
            var p = GetPort(fieldName);
            return p != null && p.IsInput ? p : null;
        }

        public NodePort GetOutputPort(string fieldName)
        {
            var p = GetPort(fieldName);
            return p != null && p.IsOutput ? p : null;
        }

        internal NodePort AddPort(string fieldName, NodePort.IO io)
        {
            return PortMap[fieldName] = new NodePort(fieldName, typeof(object), io, ConnectionType.Multiple, TypeConstraint.None, this, true);
        }

        public void ClearConnections()
        {
            foreach (var p in new List<NodePort>(Ports)) p.ClearConnections();
        }

        /// <summary>The value of the first connection into the input port `fieldName`, or `fallback`.</summary>
        public T GetInputValue<T>(string fieldName, T fallback = default)
        {
            var p = GetInputPort(fieldName);
            // A connected value that is not a T yields fallback here; xNode returns default(T) in
            // that case.
            return p != null && p.IsConnected && p.GetInputValue() is T v ? v : fallback;
        }

        /// <summary>What an output port passes on; a node type overrides it.</summary>
        public virtual object GetValue(NodePort port)
        {
            Debug.LogWarning("No GetValue(NodePort port) override defined for " + GetType());
            return null;
        }

        public virtual void OnCreateConnection(NodePort from, NodePort to) { }
        public virtual void OnRemoveConnection(NodePort port) { }

        protected virtual void Init() { }

        /// <summary>
        /// Only calls Init; xNode's OnEnable first brings the serialized ports up to date with the
        /// node's fields.
        /// </summary>
        void OnEnable() => Init();

        /// <summary>Links the ports named in `connections`; a name that is no field gets a port of its own.</summary>
        internal void LinkConnections()
        {
            foreach (var c in connections)
            {
                if (c.node == null) continue;
                var from = GetOutputPort(c.port) ?? AddPort(c.port, NodePort.IO.Output);
                var to = c.node.GetInputPort(c.to) ?? c.node.AddPort(c.to, NodePort.IO.Input);
                if (!from.IsConnectedTo(to)) from.Link(to);
            }
        }
    }
}
