using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IPathsRequiringScanTracker
{
    event EventHandler<IPathRequiringScanEventArgs> PathRequiringScan;

    event EventHandler AllScansCompleted;

    IEnumerable<FileSystemPath> AllChangedPaths { get; }

    IEnumerable<FileSystemPath> ChangedPathsFromUserActivity { get; }

    bool ScanNeeded { get; }

    void ClearPaths(IEnumerable<FileSystemPath> pathsToRemove);
}
