using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDriveSettings
{
    string DriveType { get; }
    Guid Id { get; }
    string Name { get; }
    FolderPath WorkspaceLocation { get; }
}
