// Provides shims and attributes related to nullable reference types.
// While a lot of the features are supported in netstandard2.0, there are a few
// which are either not supported or have different spellings. See below for
// further information on why these shims/attributes exist.

using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    // Equivalent method: 'string.IsNullOrEmpty(string)' in .NET Standard 2.0 and .NET Core
    // The only difference here is the attribute, which isn't present on .NET Standard 2.0/.NET Core
    // We can simplify the existing calls in this way rather than casting to object and then comparing to null
    static class String
    {
        /// <summary>
        /// The attribute tells the compiler that value is not null when the method returns false,
        /// so no null warning follows the check.
        /// </summary>
        public static bool IsNullOrEmpty([NotNullWhen(returnValue: false)] string value)
            => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace([NotNullWhen(returnValue: false)] string value)
            => string.IsNullOrWhiteSpace(value);
    }
}
