using System.Diagnostics.CodeAnalysis;

// ReSharper disable InconsistentNaming
#pragma warning disable IDE1006 // Naming Styles
namespace NullableReferenceTypesSupport
{
    /// <summary>
    /// Polyfills to allow for when the targeting framework doesn't already contain a given attribute.
    /// </summary>
    /// <remarks>Copied from Autodesk.Extensions, which has this conditionally based on target framework/compiler version</remarks>
    internal static class String
    {
        /// <summary>
        /// Replaces String.IsNullOrEmpty
        /// </summary>
        /// <param name="value">string to test</param>
        /// <returns>True if value is null or empty</returns>
        public static bool IsNullOrEmpty([NotNullWhen(false)] string? value)
        {
            // The NotNullWhen(false) attribute is the only reason for this wrapper; it lets
            // callers dereference the value after a false result without a nullable warning.
            return System.String.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Replaces String.IsNullOrWhiteSpace
        /// </summary>
        /// <param name="value">string to test</param>
        /// <returns>True if value is null or white space</returns>
        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value)
        {
            // Same as above: the attribute carries the null-state, and the call is passed straight
            // to the framework method.
            return System.String.IsNullOrWhiteSpace(value);
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles
