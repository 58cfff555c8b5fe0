using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.WorkspaceScan
{
    public interface IWorkspaceScanFile : IWorkspaceScanEntity
    {
        FilePath FilePath { get; }
    }
}
