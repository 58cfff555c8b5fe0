/*
 * Bundles versioned files, folders and relationships from WIP DM into one holder with read-only
 * properties.
 */
namespace Melvitia.Connector.Forge.Common
{
    using System.Collections.Generic;
    using Autodesk.WipDm.Client.Entities;

    /// <summary>
    /// Aggregate data entity.
    /// </summary>
    public class CombinedEntities
    {
        /// <summary>
        /// Starts every collection as an empty list, so callers can enumerate all three without a
        /// null check.
        /// </summary>
        public CombinedEntities()
        {
            VersionedFiles = new List<VersionAndLineage>();
            Folders = new List<Folder>();
            Relationships = new List<Relationship>();
        }

        /// <summary>
        /// Takes only the files and folders from a get-entities response.
        /// </summary>
        public CombinedEntities(GetEntitiesResponse response)
        {
            VersionedFiles = response.VersionedFiles;
            Folders = response.Folders;
        }

        public IEnumerable<VersionAndLineage> VersionedFiles { get; }

        public IEnumerable<Folder> Folders { get; }

        public IEnumerable<Relationship> Relationships { get; }
    }
}
