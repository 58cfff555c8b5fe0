using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using CloudFileApi;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The virtual sync roots inside the drive's sync root, each with its folder monitor.</summary>
public interface IVirtualSyncRoots : IVirtualSyncRootsInfo, IDisposable
{
    IEnumerable<IVirtualSyncRoot> SyncRoots { get; }

    void Add(IVirtualSyncRoot syncRoot);

    void Remove(FileSystemPath path);
}
