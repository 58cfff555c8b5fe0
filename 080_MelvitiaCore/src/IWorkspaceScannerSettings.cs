namespace Melvitia.Core
{
    /// <summary>
    /// Settings used for workspace scanning.
    /// </summary>
    internal interface IWorkspaceScannerSettings
    {
        /// <summary>
        /// Determines how to check for duplicate placeholders.
        /// </summary>
        int DuplicatePlaceHolderCheckLevel { get; }
    }
}
