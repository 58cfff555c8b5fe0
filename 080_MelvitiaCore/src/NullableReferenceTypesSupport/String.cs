using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    // String.IsNullOrWhiteSpace does not annotated  [NotNullWhen(false)] output path on .NET Standard 2.0
    internal static class String
    {
        /// <summary>
        /// Shadows System.String inside this namespace so callers get the NotNullWhen(false)
        /// annotation, which the .NET Standard 2.0 method lacks.
        /// </summary>
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)]string? value) => string.IsNullOrWhiteSpace(value);
    }
}
