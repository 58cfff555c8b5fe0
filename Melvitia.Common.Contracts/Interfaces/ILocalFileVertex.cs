using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A file in a reference graph.</summary>
public interface ILocalFileVertex
{
    FilePath Path { get; }

    string Name { get; }

    bool IsSelectedFile { get; }

    bool IsFileMissing { get; }

    int ReferenceCount { get; }

    long Size { get; }
}
