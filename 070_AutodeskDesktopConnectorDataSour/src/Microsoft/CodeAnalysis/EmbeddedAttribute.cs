#if !NETCOREAPP3_1 && !NET8_0 && !NET9_0

namespace Microsoft.CodeAnalysis
{
    [System.AttributeUsage(
        System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum |
        System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property |
        System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface |
        System.AttributeTargets.Delegate)]
    // ReSharper disable once InconsistentNaming
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}

#endif
