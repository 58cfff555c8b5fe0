using System;
using System.Linq;
using System.Reflection;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Typed enum parsing that also knows the <see cref="EnumStringValueAttribute"/> text of members.
    /// </summary>
    public static class Enum<T>
        where T : struct, Enum
    {
        /// <summary>
        /// Parses a member name or a member's string value, ignoring case; throws
        /// <see cref="ArgumentException"/> when nothing matches.
        /// </summary>
        public static T Parse(string value)
        {
            if (TryParse(value, out T result))
            {
                return result;
            }

            throw new ArgumentException($"'{value}' is not a value of {typeof(T).Name}.", nameof(value));
        }

        public static bool TryParse(string value, out T result) => TryParse(value, true, out result);

        private static bool TryParse(string value, bool ignoreCase, out T result)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            result = default;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            string text = value.Trim();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                EnumStringValueAttribute attribute = field.GetCustomAttribute<EnumStringValueAttribute>();
                if (attribute != null && string.Equals(attribute.Value, text, comparison))
                {
                    result = (T)field.GetValue(null);
                    return true;
                }
            }

            return Enum.TryParse(text, ignoreCase, out result) && (Enum.IsDefined(typeof(T), result) || typeof(T).IsDefined(typeof(FlagsAttribute), false));
        }

        /// <summary>
        /// As <see cref="TryParse(string, out T)"/>, but leaves <paramref name="result"/> untouched when
        /// parsing fails.
        /// </summary>
        public static bool TryParse(string value, ref T result, bool ignoreCase = true)
        {
            if (TryParse(value, ignoreCase, out T parsed))
            {
                result = parsed;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The text of the member's <typeparamref name="TAttribute"/>, or its name when it has none.
        /// </summary>
        public static string ToString<TAttribute>(T value)
            where TAttribute : EnumStringValueAttribute
        {
            return GetAttribute<TAttribute>(value)?.Value ?? value.ToString();
        }

        internal static TAttribute GetAttribute<TAttribute>(T value)
            where TAttribute : Attribute
        {
            FieldInfo field = typeof(T).GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field?.GetCustomAttributes(typeof(TAttribute), false).OfType<TAttribute>().FirstOrDefault();
        }
    }
}
