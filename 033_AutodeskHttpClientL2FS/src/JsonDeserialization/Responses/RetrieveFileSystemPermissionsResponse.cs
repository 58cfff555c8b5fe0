/*
 * Reads a file system permission response shaped as {"$typeid", "$value":{permissions:[...]}}.
 * Permissions lifts the list out of Value so callers skip the nesting.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal sealed class RetrieveFileSystemPermissionsResponse
    {
        /// <summary>
        /// Every level requires its argument, so Permissions is never null on a constructed
        /// instance, though it may be empty.
        /// </summary>
        public RetrieveFileSystemPermissionsResponse(string typeId, PermissionsValue value)
        {
            TypeId = typeId ?? throw new ArgumentNullException(nameof(typeId));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        [JsonPropertyName("$typeid")]
        public string TypeId { get; }

        [JsonPropertyName("$value")]
        public PermissionsValue Value { get; }

        public ICollection<PermissionItem> Permissions => Value.Permissions;
    }

    /// <summary>
    /// The permissions list is required, and an empty list is accepted.
    /// </summary>
    internal sealed class PermissionsValue
    {
        public PermissionsValue(ICollection<PermissionItem> permissions)
        {
            Permissions = permissions ?? throw new ArgumentNullException(nameof(permissions));
        }

        public ICollection<PermissionItem> Permissions { get; }
    }
}
