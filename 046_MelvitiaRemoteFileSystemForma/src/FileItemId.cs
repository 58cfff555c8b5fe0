using Melvitia.RemoteFileSystem.Forma.Utilities;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// Represents the unique id of a file (item) in Forma.
    /// </summary>
    internal class FileItemId
    {
        /// <summary>
        /// Subject to be deserialized from JSON, so it should have a public constructor.
        /// </summary>
        [JsonConstructor]
        public FileItemId(string projectId, string itemId)
        {
            ProjectId = projectId;
            ItemId = itemId;
        }

        public string ProjectId { get; }

        public string ItemId { get; }

        /// <summary>
        /// The whole object, project id and item id, is serialized to JSON and carried as the typed
        /// id's data, so FromTypedId can rebuild it without any lookup.
        /// </summary>
        public TypedId ToTypedId()
        {
            var json = JsonConvert.SerializeObject(this);
            
            json.GetNonNullOrThrow(nameof(json), "ToTypedId");
            
            return new TypedId(TypedIdFormat.File, json);
        }

        public static FileItemId FromTypedId(TypedId typedId)
        {
            // Only ids tagged as File are accepted; a typed id of any other format fails the check
            // before its data is parsed.
            Check.IsTrue(typedId.ItemType == TypedIdFormat.File, nameof(typedId));
            
            return JsonConvert.DeserializeObject<FileItemId>(typedId.Data).GetNonNullOrThrow("result", "FromTypedId");
        }
    }
}
