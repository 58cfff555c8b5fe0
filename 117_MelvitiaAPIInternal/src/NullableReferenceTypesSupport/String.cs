/*
 * Wraps the two string null checks with NotNullWhen(false), so nullable analysis treats the
 * argument as non-null once a call returns false.
 */
using System.Diagnostics.CodeAnalysis;

namespace NullableReferenceTypesSupport
{
   internal static class String
   {
      public static bool IsNullOrEmpty([NotNullWhen(false)] string? value)
      {
         return string.IsNullOrEmpty(value);
      }

      public static bool IsNullOrWhiteSpace([NotNullWhen(false)] string? value)
      {
         return string.IsNullOrWhiteSpace(value);
      }
   }
}
