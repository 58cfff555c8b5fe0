/*
 * Wrap the string null checks with NotNullWhen(false), so nullable analysis treats the argument as
 * non-null after a false result.
 */
#nullable enable

namespace NullableReferenceTypesSupport
{
	using System.Diagnostics.CodeAnalysis;

	internal static class String
	{
		public static bool IsNullOrEmpty([NotNullWhen(false)] string? value) => string.IsNullOrEmpty(value);
		public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value) => string.IsNullOrWhiteSpace(value);
	}
}
