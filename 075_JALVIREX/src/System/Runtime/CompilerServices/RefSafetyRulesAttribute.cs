// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices;

/// <summary>
/// Reference safety rules attribute. It's embedded into compiler-generated code
/// to avoid cross-version compatibility issues between the compilers and the BCL.
/// </summary>
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
internal sealed class RefSafetyRulesAttribute(int version) : Attribute
{
    /// <summary>
    /// Stores the constructor argument so the ref safety rules version can be read back from the
    /// attribute.
    /// </summary>
    public readonly int Version = version;
}
