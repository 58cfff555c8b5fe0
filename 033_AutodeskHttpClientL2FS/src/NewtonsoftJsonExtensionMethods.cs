/*
 * Helpers over Newtonsoft's JSON.Linq that parse an HTTP response body into a JObject, read tokens
 * or typed values by a list of node names or a JSONPath query, and find child properties whose
 * names are schema strings of the form name-version. The node-name overloads build a bracketed
 * path and hand it to the query overloads. Those call SelectToken and turn a missing path, or for
 * values a null value, into a JsonException. The component finders cast a token's children to
 * JProperty, parse each name with Schema and return the first with a wanted name, the same major
 * version and at least the minimum version.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;

namespace Autodesk.HttpClient.L2FS
{
    internal static class NewtonsoftJsonExtensionMethods
    {
        public static async Task<JObject> ToJsonObjectAsync(this HttpResponseMessage response)
        {
            // The whole body is read as a string before parsing, and JObject.Parse throws if the
            // body is not a JSON object, for example if it is an array.
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        public static T GetValue<T>(this JObject parentNode, params string[] nodeNames)
        {
            // Node names become a bracket path, e.g. ("a", "b") gives "['a']['b']", so each name
            // is matched as one exact key.
            return QueryValue<T>(parentNode, BuildJQueryFromNodeNames(nodeNames));
        }

        public static T GetValue<T>(this JProperty parentNode, params string[] nodeNames)
        {
            return QueryValue<T>(parentNode, BuildJQueryFromNodeNames(nodeNames));
        }

        public static T QueryValue<T>(this JObject parentNode, string jpathQuery)
        {
            return GetTokenValue<T>(parentNode.SelectToken(jpathQuery), jpathQuery);
        }

        public static T QueryValue<T>(this JProperty parentNode, string jpathQuery)
        {
            // The query runs against the property's value rather than the property, so the path
            // starts below the property name.
            return GetTokenValue<T>(parentNode.Value.SelectToken(jpathQuery), jpathQuery);
        }

        public static JToken GetToken(this JObject parentNode, params string[] nodeNames)
        {
            return QueryToken(parentNode, BuildJQueryFromNodeNames(nodeNames));
        }

        public static JToken GetToken(this JProperty parentNode, params string[] nodeNames)
        {
            return QueryToken(parentNode, BuildJQueryFromNodeNames(nodeNames));
        }

        public static JToken QueryToken(this JObject parentNode, string jpathQuery)
        {
            return GetNonNullToken(parentNode.SelectToken(jpathQuery), jpathQuery);
        }

        public static JToken QueryToken(this JProperty parentNode, string jpathQuery)
        {
            return GetNonNullToken(parentNode.Value.SelectToken(jpathQuery), jpathQuery);
        }

        public static JProperty FindComponentOrThrow(this JToken parentNode, string componentName, Version minimumVersion)
        {
            JProperty component = FindComponent(parentNode, componentName, minimumVersion);
            if (component == null)
            {
                throw new JsonException($"{componentName}-{minimumVersion} was not found");
            }

            return component;
        }

        public static JProperty FindComponentOrThrow(this JToken parentNode, ISet<string> componentNames, Version minimumVersion)
        {
            JProperty jProperty = FindComponent(parentNode, componentNames, minimumVersion);
            if (jProperty == null)
            {
                // Every candidate is listed with the same minimum version, e.g. {"a","b"} and 1.2
                // give "a-1.2, b-1.2 was not found".
                throw new JsonException(string.Join(", ", componentNames.Select(component => $"{component}-{minimumVersion}")) + " was not found");
            }

            return jProperty;
        }

        public static JProperty FindComponent(this JToken parentNode, string componentName, Version minimumVersion)
        {
            // Every child must be a JProperty, as under a JObject, because children of an array
            // are not properties and fail the cast; null is returned when no name matches.
            return parentNode.Cast<JProperty>().FirstOrDefault(i => MatchComponent(i.Name, componentName, minimumVersion));
        }

        public static JProperty FindComponent(this JToken parentNode, ISet<string> componentNames, Version minimumVersion)
        {
            return parentNode.Cast<JProperty>()
                .FirstOrDefault(i => MatchComponent(i.Name, componentNames, minimumVersion));
        }

        /// <summary>
        /// Unlike FindComponent, this finder throws itself when no array property matches.
        /// </summary>
        public static JProperty FindComponentArray(this JToken parentNode, string componentName, Version minimumVersion)
        {
            JProperty component = parentNode.Cast<JProperty>().FirstOrDefault(
                i => MatchComponentArray(i.Name, componentName, minimumVersion));
            if (component == null)
            {
                throw new JsonException($"{componentName}-{minimumVersion} was not found");
            }

            return component;
        }

        public static IEnumerable<T> FindRecursiveValues<T>(this JToken parentNode, string nodeName) where T : class
        {
            T GetNonNullValue(JToken token)
                => token.Value<T>().GetNonNullOrThrow("NodeValue", nameof(FindRecursiveValues));

            // The ".." prefix is JSONPath recursive descent, so every descendant named nodeName at
            // any depth is collected, and ToArray runs the conversion and null check for all
            // matches here rather than on later enumeration.
            return parentNode.SelectTokens(".." + nodeName).Select(GetNonNullValue).ToArray();
        }

        private static T GetTokenValue<T>(JToken token, string jpathQuery)
        {
            if (token == null)
            {
                // A missing path is reported apart from a path that exists but holds null.
                throw new JsonException(jpathQuery + " is an invalid path");
            }

            // A token holding JSON null yields null for a reference type, which the next check
            // rejects.
            T value = token.Value<T>();
            if (value == null)
            {
                throw new JsonException(jpathQuery + " has a null value");
            }

            return value;
        }

        private static JToken GetNonNullToken(JToken token, string jpathQuery)
        {
            if (token == null)
            {
                throw new JsonException(jpathQuery + " is an invalid path");
            }

            return token;
        }

        private static bool MatchComponentArray(string nodeName, string desiredComponent, Version minVersion)
        {
            // Lookbehind and lookahead keep only the text between "array<" and the nearest
            // following ">", e.g. "array<foo-1.0>" gives "foo-1.0".
            const string componentRegEx = "(?<=array\\<).*?(?=\\>)";
            MatchCollection componentMatches = Regex.Matches(nodeName, componentRegEx, RegexOptions.Singleline);
            // Exactly one array group must be present, and its inner name must pass the plain
            // component check.
            return componentMatches.Count == 1 &&
                   MatchComponent(componentMatches[0].Value, desiredComponent, minVersion);
        }

        private static bool MatchComponent(string nodeName, string desiredComponent, Version minVersion)
        {
            // Array and other bracketed names are excluded, so only plain name-version properties
            // match here.
            if (nodeName.StartsWith("array", StringComparison.InvariantCulture) || nodeName.Contains("<"))
            {
                return false;
            }

            if (!Schema.TryParse(nodeName, out Schema schema) || schema == null)
            {
                return false;
            }

            if (!schema.Name.Equals(desiredComponent, StringComparison.InvariantCulture))
            {
                return false;
            }

            // With a minimum of 1.2, versions 1.2 and 1.5 match, 1.1 fails as lower, and 2.0 fails
            // because the major differs.
            return schema.Version >= minVersion && schema.Version.Major == minVersion.Major;
        }

        private static bool MatchComponent(string nodeName, ISet<string> componentNames, Version minVersion)
        {
            if (nodeName.StartsWith("array", StringComparison.InvariantCulture) ||
                nodeName.Contains("<") ||
                !ParseSchema(nodeName, out Schema schema) ||
                schema == null)
            {
                return false;
            }

            // The rules are the same as in the single-name overload, but any name in the set is
            // accepted, compared with the set's own comparer.
            return componentNames.Contains(schema.Name) && schema.Version >= minVersion &&
                   schema.Version.Major == minVersion.Major;
        }

        private static string BuildJQueryFromNodeNames(params string[] nodeNames)
        {
            StringBuilder query = new StringBuilder();
            foreach (string nodeName in nodeNames)
            {
                // Bracket form lets names containing dots or spaces be used as keys, which dot
                // notation would split or reject.
                query.Append("['" + nodeName + "']");
            }

            return query.ToString();
        }

        private static bool ParseSchema(string nodeName, out Schema schema)
        {
            if (!Schema.TryParse(nodeName, out schema))
            {
                return false;
            }

            // True only when parsing succeeded and produced a schema object.
            return schema != null;
        }
    }
}
