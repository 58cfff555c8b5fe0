using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.WorkspaceScan
{
    /// <summary>An item that a local scan could not sync, shown to the user for troubleshooting.</summary>
    public interface IScanTroubleshootingIncident
    {
        FileSystemPath FullPath { get; }

        IWorkspaceScanResult.OperationType Operation { get; }
    }
}
