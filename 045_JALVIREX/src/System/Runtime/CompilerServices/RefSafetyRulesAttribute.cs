/*
 * Defines an attribute for modules that holds one integer version, set once through its
 * constructor.
 */
using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Allowed at most once per module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Readonly, so it keeps the constructor's value.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int t)
        {
            this.Version = t;
        }
    }
}
