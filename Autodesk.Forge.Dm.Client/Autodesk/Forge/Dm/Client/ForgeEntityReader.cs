using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Autodesk.JsonApi.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// Turns JSON:API resources into entities: a resource's attributes hold the entity's fields,
    /// its type and the attribute "extensionType" pick the entity class.
    /// </summary>
    internal static class ForgeEntityReader
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Converters = { new ForgeEntityJsonConverter() },
            DateParseHandling = DateParseHandling.DateTimeOffset,
        });

        public static T Read<T>(ApiResource resource) where T : ForgeEntity
        {
            var json = resource.Attributes != null ? (JObject)resource.Attributes.DeepClone() : new JObject();
            json["id"] = resource.Id;
            json["type"] = resource.Type;
            var entity = json.ToObject<ForgeEntity>(Serializer);
            if (entity is T typed)
            {
                return typed;
            }
            throw new JsonSerializationException($"Resource '{resource.Id}' of type '{resource.Type}' is not a {typeof(T).Name}.");
        }

        public static T Single<T>(ApiDocument document) where T : ForgeEntity
        {
            var resource = document.Resources.FirstOrDefault()
                ?? throw new JsonSerializationException($"The response holds no {typeof(T).Name}.");
            return Read<T>(resource);
        }

        public static List<T> All<T>(IEnumerable<ApiResource> resources) where T : ForgeEntity
        {
            return resources.Select(Read<T>).ToList();
        }

        public static ReferenceListEntity Reference(ApiResource resource)
        {
            var meta = resource.Meta ?? new JObject();
            return new ReferenceListEntity
            {
                Type = resource.Type,
                Meta = new ReferenceMeta
                {
                    FromId = (string?)meta["fromId"],
                    ToId = (string?)meta["toId"],
                    To = Read<ForgeEntity>(resource),
                    Metadata = new ReferenceMetadata { Data = meta["extension"]?["data"] as JObject ?? new JObject() },
                },
            };
        }
    }
}
