using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// The <see cref="EmbeddedAttribute"/> is used to mark types which are embedded into the current assembly.
    /// </summary>
    [Conditional("NEVER")]
    [AttributeUsage(
        AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum |
        AttributeTargets.Interface | AttributeTargets.Module | AttributeTargets.Struct)]
    [ExcludeFromCodeCoverage]
    internal sealed class EmbeddedAttribute : Attribute
    {

    }
}
