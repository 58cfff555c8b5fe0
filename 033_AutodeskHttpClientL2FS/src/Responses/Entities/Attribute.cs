/*
 * Copies name and value from a deserialized attribute into an immutable public attribute, after
 * Check.IsNotNull rejects a null source.
 */
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public sealed class Attribute
    {
        internal Attribute(JsonDeserialization.Responses.Entities.Attribute src)
        {
            Check.IsNotNull(src, nameof(src));
            Name = src.Name;
            Value = src.Value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
