namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Settings of the unsynced items scan.
    /// </summary>
    internal interface IScanForUnsyncedItemsWorkflowLauncherSettings
    {
        bool UseScanning { get; }
    }
}
