/*
 * Deserializes one permission entry, made of an id and type with its set of explicit permissions,
 * together with the permission names that set holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal sealed class PermissionItem
    {
        /// <summary>
        /// All three arguments must be non-null, but Explicit may be empty.
        /// </summary>
        public PermissionItem(string id, string type, ICollection<PermissionType> @explicit)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Explicit = @explicit ?? throw new ArgumentNullException(nameof(@explicit));
        }

        public string Id { get; }

        public string Type { get; }

        public ICollection<PermissionType> Explicit { get; }
    }

    /// <summary>
    /// Values are read as strings. This enum differs from the public
    /// Responses.Entities.PermissionType, which puts None first, so numeric values differ between
    /// them: Browse is 0 here and 1 there.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    internal enum PermissionType
    {
        [EnumMember(Value = "BROWSE")]
        Browse = 0,

        [EnumMember(Value = "VIEW")]
        View,

        [EnumMember(Value = "READ")]
        Read,

        [EnumMember(Value = "WRITE")]
        Write,

        [EnumMember(Value = "DELETE")]
        Delete
    }
}
