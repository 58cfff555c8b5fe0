using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Reads a manifest node as a <see cref="DesignTreeResourceNode"/> when it has a URN, otherwise
    /// as a <see cref="DesignTreeNode"/>, children included.
    /// </summary>
    internal sealed class DesignTreeNodeJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(DesignTreeNode).IsAssignableFrom(objectType);

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            DesignTreeNode node = json["urn"] != null ? new DesignTreeResourceNode() : new DesignTreeNode();
            using (var nodeReader = json.CreateReader())
            {
                serializer.Populate(nodeReader, node);
            }
            return node;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
