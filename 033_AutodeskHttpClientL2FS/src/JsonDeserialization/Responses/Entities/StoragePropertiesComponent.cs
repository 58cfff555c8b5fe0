/*
 * Holds where an item's content is stored: an optional id and a required system name.
 */
using System;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    public sealed class StoragePropertiesComponent
    {
        /// <summary>
        /// A null system throws, while a null id is accepted.
        /// </summary>
        public StoragePropertiesComponent(string id, string system)
        {
            Id = id;
            System = system ?? throw new ArgumentNullException(nameof(system));
        }

        public string Id { get; }

        public string System { get; }
    }
}
