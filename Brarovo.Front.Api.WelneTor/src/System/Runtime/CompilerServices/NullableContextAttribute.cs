using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        // This attribute is emitted by the compiler to encode nullability annotations on types.

        public readonly byte Flag;

        /// <summary>
        /// Holds one flag byte for the whole annotated member or type.
        /// </summary>
        public NullableContextAttribute(byte b)
        {
            this.Flag = b;
        }
    }
}
