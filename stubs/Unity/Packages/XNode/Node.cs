// Stand-in for xNode's Node and NodeGraph: ScriptableObjects whose [Input]/[Output] fields are ports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    /// <summary>A node. Its ports come from its [Input]/[Output] fields (port name = field name); an
    /// instancePortList field named f gets ports "f 0", "f 1"... one per element, made on first lookup;
    /// other ports can be added with AddDynamicOutput/AddDynamicInput.</summary>
    public abstract class Node : ScriptableObject
    {
        public NodeGraph graph;

        /// <summary>
        /// Unlike xNode, which serializes its port dictionary, this table is rebuilt from the
        /// fields on first use. Dynamic ports and their connections live only in memory.
        /// </summary>
        [NonSerialized] Dictionary<string, NodePort> ports;

        Dictionary<string, NodePort> Table
        {
            get
            {
                if (ports != null) return ports;
                ports = new Dictionary<string, NodePort>();
                foreach (var (f, input, output) in PortFields())
                {
                    bool list = input?.instancePortList ?? output.instancePortList;
                    if (list) continue;
                    var io = input != null ? NodePort.IO.Input : NodePort.IO.Output;
                    var type = input != null ? input.connectionType : output.connectionType;
                    ports[f.Name] = new NodePort(f.Name, this, f.FieldType, io, type, false);
                }
                return ports;
            }
        }

        IEnumerable<(FieldInfo field, InputAttribute input, OutputAttribute output)> PortFields()
        {
            var stack = new List<Type>();
            for (var t = GetType(); t != null && t != typeof(Node); t = t.BaseType) stack.Insert(0, t);
            foreach (var t in stack)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var input = f.GetCustomAttribute<InputAttribute>();
                    var output = f.GetCustomAttribute<OutputAttribute>();
                    if (input != null || output != null) yield return (f, input, output);
                }
        }

        public IEnumerable<NodePort> Ports => new List<NodePort>(Table.Values);
        public IEnumerable<NodePort> DynamicPorts
        {
            get { foreach (var p in Ports) if (p.IsDynamic) yield return p; }
        }

        public NodePort GetPort(string fieldName)
        {
            if (fieldName == null) return null;
            if (Table.TryGetValue(fieldName, out var port)) return port;
            return InstancePort(fieldName);
        }

        public NodePort GetInputPort(string fieldName)
        {
            var port = GetPort(fieldName);
            return port != null && port.IsInput ? port : null;
        }

        public NodePort GetOutputPort(string fieldName)
        {
            var port = GetPort(fieldName);
            return port != null && port.IsOutput ? port : null;
        }

        /// <summary>
        /// The typeConstraint argument is ignored in this stub. xNode stores it on the port and
        /// uses it to refuse connections.
        /// </summary>
        public NodePort AddDynamicOutput(Type type, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None, string fieldName = null)
            => AddDynamicPort(type, NodePort.IO.Output, connectionType, fieldName);

        public NodePort AddDynamicInput(Type type, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None, string fieldName = null)
            => AddDynamicPort(type, NodePort.IO.Input, connectionType, fieldName);

        public void RemoveDynamicPort(string fieldName)
        {
            var port = GetPort(fieldName);
            if (port == null || !port.IsDynamic) return;
            port.ClearConnections();
            Table.Remove(fieldName);
        }

        NodePort AddDynamicPort(Type type, NodePort.IO io, ConnectionType connectionType, string fieldName)
        {
            if (fieldName == null)
            {
                int i = 0;
                while (Table.ContainsKey("dynamic" + io + " " + i)) i++;
                fieldName = "dynamic" + io + " " + i;
            }
            if (Table.ContainsKey(fieldName)) throw new ArgumentException("Port '" + fieldName + "' already exists in " + GetType().Name + ".");
            var port = new NodePort(fieldName, this, type ?? typeof(object), io, connectionType, true);
            Table[fieldName] = port;
            return port;
        }

        /// <summary>"answers 2" is the port of element 2 of the instancePortList field answers, if the field has that many elements.</summary>
        NodePort InstancePort(string name)
        {
            int space = name.LastIndexOf(' ');
            if (space <= 0 || !int.TryParse(name.Substring(space + 1), out int index) || index < 0) return null;
            string fieldName = name.Substring(0, space);
            foreach (var (field, input, output) in PortFields())
            {
                if (field.Name != fieldName || !(input?.instancePortList ?? output.instancePortList)) continue;
                if (!(field.GetValue(this) is IList list) || index >= list.Count) return null;
                Type type = field.FieldType.IsArray ? field.FieldType.GetElementType()
                    : field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : typeof(object);
                var io = input != null ? NodePort.IO.Input : NodePort.IO.Output;
                var connection = input != null ? input.connectionType : output.connectionType;
                return AddDynamicPort(type, io, connection, name);
            }
            return null;
        }
    }

    /// <summary>A graph: its nodes list. A host adds nodes with AddNode (or to nodes directly) and joins ports with NodePort.Connect.</summary>
    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        public T AddNode<T>() where T : Node => (T)AddNode(typeof(T));

        public virtual Node AddNode(Type type)
        {
            var node = (Node)CreateInstance(type);
            node.graph = this;
            nodes.Add(node);
            return node;
        }

        public virtual void RemoveNode(Node node)
        {
            foreach (var port in node.Ports) port.ClearConnections();
            nodes.Remove(node);
        }
    }
}
