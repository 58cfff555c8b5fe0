// Polyfills for runtime features; they share the source file because they are all tiny.

#pragma warning disable IDE0160 // We want this file scope-namespace declaration

namespace Microsoft.CodeAnalysis
{
    // Polyfill for "embedded" attribute, which can be used to exclude types from exposure in public API
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
