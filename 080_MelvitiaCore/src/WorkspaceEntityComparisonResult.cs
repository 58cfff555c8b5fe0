namespace Melvitia.Core
{
    /// <summary>
    /// Result of comparing an existing workspace entity with an incoming one at the same path.
    /// </summary>
    public enum WorkspaceEntityComparisonResult
    {
        /// <summary>
        /// Keep the entity already at the path and treat the incoming one as the duplicate.
        /// </summary>
        PreferExisting = 0,
        /// <summary>
        /// Replace the existing entity with the incoming one.
        /// </summary>
        PreferIncoming = 1,
    }
}
