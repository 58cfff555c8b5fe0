#if NETFRAMEWORK || NETSTANDARD2_0
// Attempt to re-implement C# compiler features
namespace Microsoft.CodeAnalysis;

/// <summary>
/// The attribute that is emitted when the compiler encounters usage or
/// definitions of embedded types from a referenced assembly.
/// </summary>
internal sealed class EmbeddedAttribute : Attribute { }
#endif
