#if !NET461
namespace Microsoft.CodeAnalysis
{
    using System;

    /// <summary>
    /// Indicates that the compiler generated the target code for an internal purpose.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
#endif
