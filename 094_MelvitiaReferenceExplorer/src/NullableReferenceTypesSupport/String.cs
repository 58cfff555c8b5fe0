/*
 * Wraps the two standard string checks with NotNullWhen(false), so nullable analysis treats the
 * argument as non-null after either returns false, for example inside if
 * (!String.IsNullOrEmpty(s)).
 */
#nullable enable  
#pragma warning disable IDE0130  
  
using System.Diagnostics.CodeAnalysis;  
  
// ReSharper disable once UnusedMember.Global  
namespace NullableReferenceTypesSupport  
{  
    internal static class String  
    {  
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);  
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);  
    }  
}
