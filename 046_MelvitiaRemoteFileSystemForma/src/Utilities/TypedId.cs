namespace Melvitia.RemoteFileSystem.Forma.Utilities
{
    using Autodesk.Common.Exceptions;
    using Newtonsoft.Json;

    /// <summary>
    /// Envelope that pairs a format tag with that format's JSON payload, so one string can carry
    /// any of the id kinds below.
    /// </summary>
    internal class TypedId
    {
        /// <param name="itemType">
        /// The item type.
        /// </param>
        /// <param name="data">
        /// The item data.
        /// </param>
        [JsonConstructor]
        public TypedId(TypedIdFormat itemType, string data)
        {
            ItemType = itemType;
            Data = data;
        }

        /// <summary>
        /// Gets the item type.
        /// </summary>
        public TypedIdFormat ItemType { get; }

        /// <summary>
        /// Gets the item type specific data.
        /// </summary>
        public string Data { get; }

        /// <summary>
        /// Serialize the item.
        /// </summary>
        public string Serialize()
        {
            // Serializes ItemType and Data as JSON; Data is already JSON, so item ids end up
            // double-encoded.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserialize the item.
        /// </summary>
        public static TypedId Deserialize(string id)
        {
            // A "null" JSON input gives a null result, which is turned into an exception below.
            var result = JsonConvert.DeserializeObject<TypedId>(id);
            return ExceptionUtils.GetNonNullOrThrow(result, "itemId", nameof(Deserialize));
        }
    }

    internal static class RootItemId
    {
        /// <summary>
        /// Fixed payload; root ids hold no data beyond their type.
        /// </summary>
        private const string RootId = "Root";
        
        /// <summary>
        /// Convert to typed id.
        /// </summary>
        public static TypedId ToTypedId()
        {
            return new TypedId(TypedIdFormat.Root, RootId);
        }
    }

    internal class HubItemId
    {
        /// <param name="id">
        /// The id.
        /// </param>
        [JsonConstructor]
        public HubItemId(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Gets the id of the item.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Convert to typed id.
        /// </summary>
        public TypedId ToTypedId()
        {
            // The payload is this object as JSON, e.g. {"Id":"h1"} stored as Data with format Hub.
            var s = JsonConvert.SerializeObject(this);
            return new TypedId(TypedIdFormat.Hub, s);
        }

        /// <summary>
        /// From typed id.
        /// </summary>
        /// <param name="typedId"></param>
        /// <returns></returns>
        public static HubItemId FromTypedId(TypedId typedId)
        {
            // Rejects ids of another format before parsing, since payloads of different kinds
            // would not map onto this type.
            Autodesk.Extensions.Check.IsTrue(typedId.ItemType == TypedIdFormat.Hub, nameof(typedId));

            var result = JsonConvert.DeserializeObject<HubItemId>(typedId.Data);
            return ExceptionUtils.GetNonNullOrThrow(result, nameof(result), nameof(FromTypedId));
        }
    }

    internal class ProjectItemId
    {
        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="rootFolderUrn">
        /// The root folder urn.
        /// </param>
        public ProjectItemId(string projectId, Autodesk.Forge.Dm.Client.ForgeDmUrn rootFolderUrn)
            : this(projectId, rootFolderUrn.ToString())
        {
        }

        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="rootFolderUrn">
        /// The root folder urn.
        /// </param>
        [JsonConstructor]
        public ProjectItemId(string projectId, string rootFolderUrn)
        {
            // The JsonConstructor parameter names must keep matching the property names, or
            // deserialization leaves values null.
            ProjectId = projectId;
            RootFolderUrn = rootFolderUrn;
        }

        /// <summary>
        /// Gets the project id.
        /// </summary>
        public string ProjectId { get; }

        /// <summary>
        /// Gets the root folder urn.
        /// </summary>
        public string RootFolderUrn { get; }

        /// <summary>
        /// Convert to typed id.
        /// </summary>
        public TypedId ToTypedId()
        {
            // Stores both project id and root folder urn, e.g.
            // {"ProjectId":"p","RootFolderUrn":"u"}.
            var s = JsonConvert.SerializeObject(this);
            return new TypedId(TypedIdFormat.Project, s);
        }

        /// <summary>
        /// From typed id.
        /// </summary>
        public static ProjectItemId FromTypedId(TypedId typedId)
        {
            Autodesk.Extensions.Check.IsTrue(typedId.ItemType == TypedIdFormat.Project, nameof(typedId));

            var result = JsonConvert.DeserializeObject<ProjectItemId>(typedId.Data);
            return ExceptionUtils.GetNonNullOrThrow(result, nameof(result), nameof(FromTypedId));
        }
    }

    internal class FolderItemId
    {
        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="folderUrn">
        /// The folder urn.
        /// </param>
        public FolderItemId(string projectId, Autodesk.Forge.Dm.Client.ForgeDmUrn folderUrn)
            : this(projectId, folderUrn.ToString())
        {
        }

        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="folderId">
        /// The folder id.
        /// </param>
        [JsonConstructor]
        public FolderItemId(string projectId, string folderId)
        {
            // Parameter folderId maps to the FolderId property by name; renaming either breaks
            // reading stored ids.
            ProjectId = projectId;
            FolderId = folderId;
        }

        /// <summary>
        /// Gets the project id.
        /// </summary>
        public string ProjectId { get; }

        /// <summary>
        /// Gets the folder id.
        /// </summary>
        public string FolderId { get; }

        /// <summary>
        /// Convert to typed id.
        /// </summary>
        public TypedId ToTypedId()
        {
            var s = JsonConvert.SerializeObject(this);
            return new TypedId(TypedIdFormat.Folder, s);
        }

        /// <summary>
        /// Parse TypedId as a folder item id
        /// </summary>
        /// <param name="typedId"></param>
        public static FolderItemId FromTypedId(TypedId typedId)
        {
            // Same type guard as the other FromTypedId methods; a mismatch throws instead of
            // parsing.
            Autodesk.Extensions.Check.IsTrue(typedId.ItemType == TypedIdFormat.Folder, nameof(typedId));

            var result = JsonConvert.DeserializeObject<FolderItemId>(typedId.Data);
            return ExceptionUtils.GetNonNullOrThrow(result, nameof(result), nameof(FromTypedId));
        }
    }
}
