using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.WorkspaceScan
{
    /// <summary>A file or folder a workspace scan reports, with its state and the operation it needs.</summary>
    public interface IWorkspaceScanEntity
    {
        FileSystemPath Path { get; }

        IWorkspaceScanResult.ItemState ItemState { get; }

        IWorkspaceScanResult.OperationType OperationType { get; }
    }
}
