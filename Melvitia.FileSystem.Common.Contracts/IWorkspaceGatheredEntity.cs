using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>A file or folder found on disk by a workspace scan, with its placeholder state.</summary>
    public interface IWorkspaceGatheredEntity
    {
        FileSystemName Name { get; }

        string? CloudUniqueId { get; }

        string? CloudMetaData { get; }

        bool? PlaceholderExcluded { get; }

        bool HasNoStates { get; }

        bool IsInSync { get; }

        bool IsHydrated { get; }

        DateTime CreateTime { get; }

        DateTime LastWriteTime { get; }

        FileSystemPath FileSystemPath { get; }

        bool? TryGetPlaceholderExcluded(IWorkspaceGatherer workspaceGatherer);
    }
}
