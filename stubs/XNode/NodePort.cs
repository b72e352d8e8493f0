// Stand-in for XNode's NodePort: an input or output of a node, its connections to ports of other nodes, and the
// values read through them.
using System;
using System.Collections.Generic;

namespace XNode
{
    public class NodePort
    {
        public enum IO { Input, Output }

        readonly List<NodePort> connections = new List<NodePort>();

        public Node node { get; }
        public string fieldName { get; }
        public Type ValueType { get; }
        public IO direction { get; }
        public Node.ConnectionType connectionType { get; }
        public Node.TypeConstraint typeConstraint { get; }
        public bool IsDynamic { get; }

        public NodePort(string fieldName, Type type, IO direction, Node.ConnectionType connectionType, Node.TypeConstraint typeConstraint, Node node, bool dynamic)
        {
            this.fieldName = fieldName;
            ValueType = type;
            this.direction = direction;
            this.connectionType = connectionType;
            this.typeConstraint = typeConstraint;
            this.node = node;
            IsDynamic = dynamic;
        }

        public bool IsInput => direction == IO.Input;
        public bool IsOutput => direction == IO.Output;
        public int ConnectionCount => connections.Count;
        public bool IsConnected => connections.Count > 0;
        public NodePort Connection => connections.Count > 0 ? connections[0] : null;

        public NodePort GetConnection(int i) => connections[i];
        public List<NodePort> GetConnections() => new List<NodePort>(connections);
        public bool IsConnectedTo(NodePort port) => connections.Contains(port);

        /// <summary>An input and an output, of types the input's TypeConstraint admits.</summary>
        public bool CanConnectTo(NodePort port)
        {
            if (port == null || port == this || port.direction == direction) return false;
            var input = IsInput ? this : port;
            var output = IsInput ? port : this;
            if (input.typeConstraint == Node.TypeConstraint.Inherited && !input.ValueType.IsAssignableFrom(output.ValueType)) return false;
            if (input.typeConstraint == Node.TypeConstraint.Strict && input.ValueType != output.ValueType) return false;
            return true;
        }

        /// <summary>Both nodes hear OnCreateConnection(output, input); an Override port drops its old connections first.</summary>
        public void Connect(NodePort port)
        {
            // This stub refuses ports whose types the constraint rejects and returns silently.
            // XNode's Connect does not check type constraints, and it logs a warning for a null,
            // self, same-direction or already connected port.
            if (!CanConnectTo(port) || IsConnectedTo(port)) return;
            if (connectionType == Node.ConnectionType.Override) ClearConnections();
            if (port.connectionType == Node.ConnectionType.Override) port.ClearConnections();
            Link(port);
            var from = IsOutput ? this : port;
            var to = IsOutput ? port : this;
            // Here the output always comes first and one node is told once. XNode passes (this,
            // port) in the caller's order and notifies both ports' nodes.
            from.node.OnCreateConnection(from, to);
            if (to.node != from.node) to.node.OnCreateConnection(from, to);
        }

        internal void Link(NodePort port)
        {
            connections.Add(port);
            port.connections.Add(this);
        }

        public void Disconnect(NodePort port)
        {
            if (!connections.Remove(port)) return;
            port.connections.Remove(this);
            node.OnRemoveConnection(this);
            port.node.OnRemoveConnection(port);
        }

        public void ClearConnections()
        {
            foreach (var p in connections.ToArray()) Disconnect(p);
        }

        public object GetOutputValue() => IsOutput ? node.GetValue(this) : null;

        public object GetInputValue() => IsInput && IsConnected ? connections[0].GetOutputValue() : null;
    }
}
