using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Indicates the relationship between the source and destination providers.
    /// </summary>
    [Serializable]
    public enum ProviderRelationship
    {
        /// <summary>
        /// The source is a workspace for the destination.
        /// </summary>
        SourceIsWorkspaceForDestination,
        /// <summary>
        /// The destination is a workspace for the source.
        /// </summary>
        DestinationIsWorkspaceForSource,
        /// <summary>
        /// The source and destination are unrelated.
        /// </summary>
        SourceAndDestinationAreUnrelated
    }
}
