using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

public sealed class FileSystemWatcherExFactory : IFileSystemWatcherExFactory
{
    public IFileSystemWatcherEx Create(string path) => new FileSystemWatcherEx(path);
}
