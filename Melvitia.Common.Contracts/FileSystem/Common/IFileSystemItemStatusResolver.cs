using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileSystemItemStatusResolver
{
    IFileSystemItemStatus GetSyncStatus(FileSystemPath path);
    IFileSystemItemStatus TryGetSyncStatus(FileSystemPath path);
}
