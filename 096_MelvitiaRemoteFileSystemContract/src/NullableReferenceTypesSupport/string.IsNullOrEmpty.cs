namespace NullableReferenceTypesSupport;
#if NETSTANDARD2_0

#nullable disable
using System.Diagnostics.CodeAnalysis;

static class String
{
    public static bool IsNullOrEmpty([NotNullWhen(false)]string value) => string.IsNullOrEmpty(value);
    
    public static bool IsNullOrWhiteSpace([NotNullWhen(false)]string value) => string.IsNullOrWhiteSpace(value);
}

#endif
