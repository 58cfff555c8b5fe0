using System.Collections.Concurrent;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IVirtualFileSystemLocator
{
    FolderPath GetMountLocation(string driveType);

    Task<bool> WaitForMountedDrive(string driveType, int timeout = 20_000);
}
