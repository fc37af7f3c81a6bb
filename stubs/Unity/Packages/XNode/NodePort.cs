// Stand-in for xNode's NodePort: one input or output of a node, and its connections to other nodes' ports.
using System;
using System.Collections.Generic;

namespace XNode
{
    public class NodePort
    {
        public enum IO { Input, Output }

        readonly List<NodePort> connections = new List<NodePort>();

        public string fieldName { get; }
        public Node node { get; }
        public Type ValueType { get; }
        public IO direction { get; }
        public ConnectionType connectionType { get; }
        /// <summary>True for ports added at run time (AddDynamicOutput/Input) or made for an instancePortList element.</summary>
        public bool IsDynamic { get; }

        public bool IsInput => direction == IO.Input;
        public bool IsOutput => direction == IO.Output;
        public bool IsConnected => connections.Count != 0;
        public int ConnectionCount => connections.Count;

        internal NodePort(string fieldName, Node node, Type valueType, IO direction, ConnectionType connectionType, bool isDynamic)
        {
            this.fieldName = fieldName;
            this.node = node;
            ValueType = valueType;
            this.direction = direction;
            this.connectionType = connectionType;
            IsDynamic = isDynamic;
        }

        /// <summary>The port at the other end of connection i; null past the end or if that port's node was destroyed.</summary>
        public NodePort GetConnection(int i)
        {
            if (i < 0 || i >= connections.Count) return null;
            var other = connections[i];
            return other.node == null ? null : other;
        }

        public List<NodePort> GetConnections() => new List<NodePort>(connections);

        public bool IsConnectedTo(NodePort port) => connections.Contains(port);

        /// <summary>Connects this port to port (one input and one output), both ways. An Override port drops its old connections first.</summary>
        public void Connect(NodePort port)
        {
            if (port == null) throw new ArgumentNullException(nameof(port));
            if (port == this) throw new InvalidOperationException("Cannot connect a port to itself.");
            if (port.direction == direction) throw new InvalidOperationException("Cannot connect two " + direction + " ports (" + fieldName + ", " + port.fieldName + ").");
            if (IsConnectedTo(port)) return;
            if (connectionType == ConnectionType.Override) ClearConnections();
            if (port.connectionType == ConnectionType.Override) port.ClearConnections();
            connections.Add(port);
            port.connections.Add(this);
        }

        public void Disconnect(NodePort port)
        {
            if (port == null) return;
            connections.Remove(port);
            port.connections.Remove(this);
        }

        public void ClearConnections()
        {
            foreach (var other in connections.ToArray()) Disconnect(other);
        }
    }
}
