using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport;

/// <summary>
/// String helpers carrying nullable flow annotations.
/// </summary>
internal static class String
{
    /// <summary>
    /// Indicates whether the value is null or empty.
    /// </summary>
    public static bool IsNullOrEmpty([NotNullWhen(false)] string? value)
    {
        // Wraps the framework check so the NotNullWhen(false) annotation tells the compiler the
        // value is non-null after a false result.
        return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// Indicates whether the value is null, empty or only white space.
    /// </summary>
    public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value)
    {
        // Same as above, also treating white space only as empty.
        return string.IsNullOrWhiteSpace(value);
    }
}
