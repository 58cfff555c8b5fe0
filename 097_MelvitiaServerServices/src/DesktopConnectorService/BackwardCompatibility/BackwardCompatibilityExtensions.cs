using System;

namespace Melvitia.Server.Services
{
    /// <summary>
    /// Conversions between the internal service's contract types and the same-named types of each
    /// published service version.
    /// </summary>
    internal static class BackwardCompatibilityExtensions
    {
        /// <summary>Passes the value to the conversion and returns its result.</summary>
        public static TResult Apply<T, TResult>(this T value, Func<T, TResult> convert) => convert(value);

        /// <summary>
        /// Converts an enumeration value to the same-named member (or members, for flags) of
        /// another enumeration; a value whose name the other enumeration lacks keeps its number.
        /// </summary>
        public static TEnum ToEnum<TEnum>(this Enum value) where TEnum : struct
        {
            return Enum.TryParse(value.ToString(), out TEnum result)
                ? result
                : (TEnum)Enum.ToObject(typeof(TEnum), Convert.ToInt64(value));
        }
    }
}
