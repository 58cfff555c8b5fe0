/*
 * Models links between items in two shapes. Relationship is the outgoing form, which ToJsonNode
 * turns into JSON for request bodies. The internal classes mirror the nested "$value" and
 * components objects read back from a response. RelationshipItem.RelationshipProperties walks
 * Value.Components.RelationshipProperties, and each constructor along that path rejects null, so
 * the shortcut cannot meet a null on a constructed instance.
 */
using System;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    public sealed class Relationship
    {
        /// <summary>
        /// A static readonly field rather than a const, holding 50.
        /// </summary>
        public static readonly int RelationshipCreationLimitation = 50;

        /// <summary>
        /// FromId may be null or empty and is then left out of the JSON. A null toId throws. A null
        /// extRelationshipId becomes the empty string, so that key is always written.
        /// </summary>
        public Relationship(string fromId, string toId, RelationshipType type, string extRelationshipId)
        {
            FromId = fromId;
            ToId = toId ?? throw new ArgumentNullException(nameof(toId));
            Type = type;
            ExtRelationshipId = extRelationshipId ?? string.Empty;
        }

        public string FromId { get; }

        public string ToId { get; }

        public RelationshipType Type { get; }

        public string ExtRelationshipId { get; }

        /// <summary>
        /// The type is written by enum name. For example, FromId "a", ToId "b", DERIVED and no ext
        /// id give {"toId":"b","type":"DERIVED","extRelationshipId":"","fromId":"a"}.
        /// </summary>
        public JsonNode ToJsonNode()
        {
            var node = new JsonObject
            {
                { "toId", ToId },
                { "type", Type.ToString() },
                { "extRelationshipId", ExtRelationshipId }
            };

            // Null and empty FromId both skip the key, so the output has no fromId at all rather
            // than an empty value.
            if (!string.IsNullOrEmpty(FromId))
            {
                node.Add("fromId", FromId);
            }

            return node;
        }
    }

    internal sealed class RelationshipItem
    {
        public RelationshipItem(string id, string typeId, RelationshipItemValue value)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            TypeId = typeId ?? throw new ArgumentNullException(nameof(typeId));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Id { get; }

        [JsonPropertyName("$typeid")]
        public string TypeId { get; }

        [JsonPropertyName("$value")]
        public RelationshipItemValue Value { get; }

        public RelationshipProperties RelationshipProperties => Value.Components.RelationshipProperties;
    }

    internal sealed class RelationshipItemValue
    {
        public RelationshipItemValue(RelationshipComponents components)
        {
            Components = components ?? throw new ArgumentNullException(nameof(components));
        }

        public RelationshipComponents Components { get; }
    }

    internal sealed class RelationshipComponents
    {
        public RelationshipComponents(RelationshipProperties relationshipProperties)
        {
            RelationshipProperties = relationshipProperties ?? throw new ArgumentNullException(nameof(relationshipProperties));
        }

        public RelationshipProperties RelationshipProperties { get; }
    }

    internal sealed class RelationshipProperties
    {
        /// <summary>
        /// FromId, toId and type are required and throw when null. The ext id and the version and
        /// file ids may be null. If the JSON omits hasPathChanged, it arrives as false.
        /// </summary>
        public RelationshipProperties(
            string fromId,
            string toId,
            string type,
            bool hasPathChanged,
            string extRelationshipId,
            string fromVersionId,
            string fromFileId,
            string toVersionId,
            string toFileId
        )
        {
            FromId = fromId ?? throw new ArgumentNullException(nameof(fromId));
            ToId = toId ?? throw new ArgumentNullException(nameof(toId));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            HasPathChanged = hasPathChanged;
            ExtRelationshipId = extRelationshipId;
            FromVersionId = fromVersionId;
            FromFileId = fromFileId;
            ToVersionId = toVersionId;
            ToFileId = toFileId;
        }

        public string FromId { get; }

        public string ToId { get; }

        /// <summary>
        /// Type is kept as a raw string here, unlike Relationship.Type, which is a
        /// RelationshipType.
        /// </summary>
        public string Type { get; }

        public bool HasPathChanged { get; }

        public string ExtRelationshipId { get; }

        public string FromVersionId { get; }

        public string FromFileId { get; }

        public string ToVersionId { get; }

        public string ToFileId { get; }
    }
}
