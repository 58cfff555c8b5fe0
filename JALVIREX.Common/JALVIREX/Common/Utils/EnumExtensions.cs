using System;
using System.Collections.Generic;

namespace JALVIREX.Common.Utils
{
    /// <summary>Reads enum values written as names in configuration files, reporting the ones that do not parse.</summary>
    public static class EnumExtensions
    {
        public static T? StringToEnum<T>(this string value, ref List<string> warnings) where T : struct
        {
            if (value != null && Enum.TryParse(value.Trim(), true, out T result) && Enum.IsDefined(typeof(T), result))
                return result;
            (warnings ??= new List<string>()).Add($"'{value}' is not a valid {typeof(T).Name} value.");
            return null;
        }

        /// <summary>Parses every name; names that do not parse are left out and reported.</summary>
        public static List<T> StringsToEnums<T>(this IEnumerable<string> values, ref List<string> warnings) where T : struct
        {
            var result = new List<T>();
            foreach (string value in values)
            {
                T? parsed = value.StringToEnum<T>(ref warnings);
                if (parsed.HasValue)
                    result.Add(parsed.Value);
            }
            return result;
        }
    }
}
