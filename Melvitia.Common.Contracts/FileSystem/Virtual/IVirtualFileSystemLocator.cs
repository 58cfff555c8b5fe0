using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IVirtualFileSystemLocator
{
    FolderPath GetMountLocation(string driveType);
    Task<bool> WaitForMountedDrive(string driveType, int timeout = 20_000);
}
