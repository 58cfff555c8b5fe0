using System;
using Autodesk.Forge.Dm.Client.Entities.Bim360;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// Reads an entity object into the class its "type" and "extensionType" name.
    /// </summary>
    internal sealed class ForgeEntityJsonConverter : JsonConverter
    {
        public const string Bim360ProjectType = "projects:autodesk.bim360:Project";
        public const string Bim360FileType = "versions:autodesk.bim360:File";

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(ForgeEntity).IsAssignableFrom(objectType);

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            var type = (string?)json["type"];
            var extensionType = (string?)json["extensionType"];
            ForgeEntity entity = type switch
            {
                "hubs" => new Hub(),
                "projects" => extensionType == Bim360ProjectType ? new Bim360Project() : new Project(),
                "folders" => new Folder(),
                "items" => new Item(),
                "versions" => extensionType == Bim360FileType ? new Bim360FileVersion() : new Entities.Generic.Version(),
                _ => throw new JsonSerializationException($"Unknown entity type '{type}'."),
            };
            if (!objectType.IsInstanceOfType(entity))
            {
                throw new JsonSerializationException($"An entity of type '{type}' is not a {objectType.Name}.");
            }
            using (var entityReader = json.CreateReader())
            {
                serializer.Populate(entityReader, entity);
            }
            return entity;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
