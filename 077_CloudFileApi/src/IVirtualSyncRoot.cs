using Autodesk.Common.IO;

namespace CloudFileApi;

/// <summary>A connected sync root and its folder monitor.</summary>
public interface IVirtualSyncRoot : IDisposable
{
    FileSystemPath Path { get; }

    IFolderMonitor FolderMonitor { get; }
}
