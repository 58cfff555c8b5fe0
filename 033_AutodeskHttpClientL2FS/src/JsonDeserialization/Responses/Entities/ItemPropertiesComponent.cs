/*
 * Carries the shared item properties of a sync item: hidden flag, parent folder id, name and type.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal class ItemPropertiesComponent
    {
        public ItemPropertiesComponent(bool hidden, string parentFolderId, string name, string type)
        {
            Hidden = hidden;
            ParentFolderId = parentFolderId;
            Name = name;
            Type = type;
        }

        public bool Hidden { get; }

        public string ParentFolderId { get; }

        public string Name { get; }

        /// <summary>
        /// Type keeps the raw JSON string, such as "File" as ToJsonNodeUtil writes it.
        /// </summary>
        public string Type { get; }
    }
}
