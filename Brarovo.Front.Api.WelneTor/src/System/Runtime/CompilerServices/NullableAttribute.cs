using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
        AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
        AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        // This attribute is emitted by the compiler to encode nullability annotations on types.

        public NullableAttribute(byte b)
        {
            // A single flag is stored as a one-element array so both constructors expose the same
            // array shape.
            this.NullableFlags = new byte[] { b };
        }

        public NullableAttribute(byte[] e)
        {
            // The array is stored as given, without a copy, so later changes by the caller remain
            // visible.
            this.NullableFlags = e;
        }

        /// <summary>
        /// The flags of the attribute
        /// </summary>
        public readonly byte[] NullableFlags;
    }
}
