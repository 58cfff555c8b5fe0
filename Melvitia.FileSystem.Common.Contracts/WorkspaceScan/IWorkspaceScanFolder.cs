using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.WorkspaceScan
{
    public interface IWorkspaceScanFolder : IWorkspaceScanEntity
    {
        FolderPath FolderPath { get; }
    }
}
