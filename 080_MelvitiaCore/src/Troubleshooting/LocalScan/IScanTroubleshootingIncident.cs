using Autodesk.Common.IO;
using Melvitia.Core.Troubleshooting;
using Melvitia.Core.Troubleshooting.LocalScan;

namespace Melvitia.FileSystem.Common.Contracts.WorkspaceScan
{
    /// <summary>An item that a local scan could not sync, shown to the user for troubleshooting.</summary>
    public interface IScanTroubleshootingIncident : ITroubleshootingIncident
    {
        FileSystemPath FullPath { get; }

        IWorkspaceScanResult.OperationType Operation { get; }

        LocalScanIncidentStatus Status { get; }
    }
}
