using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IReadOnlyFileStatusExecutorFactory
{
    /// <summary>Clears a file's read-only flag for the scope; disposing applies <paramref name="option"/>.</summary>
    IDisposable Create(ReadOnlyOption option, FileSystemPath filePath);
}
