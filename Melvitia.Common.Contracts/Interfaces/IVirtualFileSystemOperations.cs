using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IVirtualFileSystemOperations
{
    void CleanupMountedDrives();

    Task<string> IsValidDriveWorkspaceLocationAsync(Autodesk.Common.IO.FolderPath path);
}
