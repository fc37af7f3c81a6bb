// Stand-in for xNode's port attributes: [Input] and [Output] mark a node's fields as ports.
using System;

namespace XNode
{
    /// <summary>When the field's value shows in the editor; kept for the attributes' arguments.</summary>
    public enum ShowBackingValue { Never, Unconnected, Always }

    /// <summary>Multiple: a port keeps every connection. Override: a new connection replaces the old ones.</summary>
    public enum ConnectionType { Multiple, Override }

    /// <summary>Which value types may connect; kept for the attributes' arguments, not enforced.</summary>
    public enum TypeConstraint { None, Inherited, Strict }

    [AttributeUsage(AttributeTargets.Field)]
    public class InputAttribute : Attribute
    {
        public ShowBackingValue backingValue;
        public ConnectionType connectionType;
        public TypeConstraint typeConstraint;
        /// <summary>The field is an array or list, and each element i gets its own port named "field i".</summary>
        public bool instancePortList;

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
        /// <summary>The field is an array or list, and each element i gets its own port named "field i".</summary>
        public bool instancePortList;

        public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None)
        {
            this.backingValue = backingValue;
            this.connectionType = connectionType;
            this.typeConstraint = typeConstraint;
        }
    }
}
