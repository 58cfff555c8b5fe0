/*
 * Declares two sealed attribute types that have no behavior beyond storing what they are given.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// The constructor sets this, and being readonly it cannot change afterward.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
namespace Microsoft.CodeAnalysis
{
    using System;

    sealed class EmbeddedAttribute : Attribute
    {
    }
}
