/*
 * Extension helpers that check a JSON property's name, ignoring case, together with its token
 * type; the manifest parsing code uses them.
 */
namespace Melvitia.Derivative
{
    using System;
    using Newtonsoft.Json.Linq;
    
    internal static class JsonUtil
    {
        public static bool IsMatchingProperty(this JProperty property, string name, JTokenType type)
        {
            return property.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && property.Value.Type == type;
        }

        public static T? GetPropertyValueIfMatch<T>(this JProperty propToken, string name, JTokenType tokenType)
        {
            var propName = propToken.Name;
            var propValue = propToken.Value;
            if (!propName.Equals(name, StringComparison.OrdinalIgnoreCase) || propValue.Type != tokenType)
            {
                // A name or type mismatch returns default for T, which is null for strings, and
                // callers treat that as not found.
                return default;
            }
            return propValue.ToObject<T>();
        }
    }
}
