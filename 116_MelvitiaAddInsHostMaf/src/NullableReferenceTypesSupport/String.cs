using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport {

    /// <summary>
    /// Provides nullable reference type support for some methods of <see cref="string"/>.
    /// </summary>
    internal static class String {

        /// <summary>
        /// Indicates whether the specified string is null or an empty string (""). 
        /// </summary>
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) {
            // The NotNullWhen(false) attribute lets the compiler treat value as non-null after a
            // false result, which the plain string method does not tell it.
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Indicates whether a specified string is null, empty, or consists only of white-space characters. 
        /// </summary>
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) {
            return string.IsNullOrWhiteSpace(value);
        }

    }

}
