namespace Melvitia.Core.Migrations.CWMigration
{
    /// <summary>
    /// Metadata embedded in a legacy Melvitia subscription's last subscription folder metadata.
    /// </summary>
    internal sealed class LegacyProjectMetadata
    {
        /// <summary>
        /// The legacy hub ID.
        /// </summary>
        public string HubId { get; init; } = string.Empty;

        /// <summary>
        /// The legacy project ID.
        /// </summary>
        public string ProjectId { get; init; } = string.Empty;

        /// <summary>
        /// The legacy project web URL.
        /// </summary>
        public string ProjectWebUrl { get; init; } = string.Empty;

        /// <summary>
        /// The legacy collection ID.
        /// </summary>
        public string CollectionId { get; init; } = string.Empty;

        /// <summary>
        /// The legacy file system ID.
        /// </summary>
        public string FileSystemId { get; init; } = string.Empty;

        /// <summary>
        /// The legacy project root folder URN.
        /// </summary>
        public string RootFolderUrn { get; init; } = string.Empty;

        /// <summary>
        /// The legacy original project URN.
        /// </summary>
        public string OriginalProjectUrn { get; init; } = string.Empty;
    }
}
