using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Used to indicate the version of ref-safety rules applied to declarations in this assembly
    /// </summary>
    [Conditional("NEVER")]
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    [Embedded]
    [ExcludeFromCodeCoverage]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Version of the compiler's rules
        /// </summary>
        public readonly int Version;

        /// <summary>
        /// Creates a rules value with given integer
        /// </summary>
        /// <param name="i"></param>
        public RefSafetyRulesAttribute(int i)
        {
            // The value is kept as given; nothing here checks its range.
            Version = i;
        }
    }
}
