using System;
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    /// <summary>
    /// Wrappers whose [NotNullWhen(false)] lets the nullable flow analysis treat the argument as
    /// non-null once the check returns false.
    /// </summary>
    internal static class String
    {
        // For .NET 5 (en mode TargetFramework net5.0 ou net5.0-windows), string.IsNullOrEmpty et IsNullOrWhiteSpace
        // ont été marquées explicitement avec des notations de nullabilité.

        public static bool IsNullOrEmpty([NotNullWhen(false)] string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string value) 
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
