/*
 * Holds name and value pairs read from item JSON, and reads a composite-design flag from a set of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    public sealed class Attribute
    {
        public Attribute(string name, string value)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Name { get; }

        public string Value { get; }
    }

    public static class AttributesExtensions
    {
        private const string IsCompositeDesignPropertyName = "isCompositeDesign";

        /// <summary>
        /// Returns true only when an attribute named isCompositeDesign, matched ignoring case,
        /// exists and its value parses as true.
        /// </summary>
        public static bool IsCompositeDesign(this IEnumerable<Attribute> attributes)
        {
            if (attributes == null || !attributes.Any())
            {
                return false;
            }

            // Only the first matching attribute is read. "True" and "true" both parse, while "1"
            // or a missing value fails to parse and yields false.
            return bool.TryParse(
                       attributes.FirstOrDefault(
                           a => a.Name.Equals(
                               IsCompositeDesignPropertyName,
                               StringComparison.OrdinalIgnoreCase
                           )
                       )?.Value,
                       out var result
                   ) && result;
        }
    }
}
