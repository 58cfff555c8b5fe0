/*
 * Adds NotNullWhen(false) to the string checks, so nullable analysis treats the argument as
 * non-null after a false result.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
    static class String
    {
        public static bool IsNullOrEmpty([NotNullWhen(false)] string value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string value) => string.IsNullOrWhiteSpace(value);
    }
}
