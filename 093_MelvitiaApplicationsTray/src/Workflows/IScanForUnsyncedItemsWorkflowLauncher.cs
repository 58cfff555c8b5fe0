using System.Threading;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Scans the subscribed projects for unsynced items.
    /// </summary>
    internal interface IScanForUnsyncedItemsWorkflowLauncher
    {
        void RunWorkflow(CancellationToken cancellationToken);
    }
}
