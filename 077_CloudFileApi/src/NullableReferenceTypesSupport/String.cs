/*
 * Wraps the string null checks with NotNullWhen(false), so the compiler treats the argument as
 * non-null after a false result.
 */
#nullable enable
#pragma warning disable
// ReSharper disable all
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport;

internal static class String
{
    public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);
}
