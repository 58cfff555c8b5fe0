using System.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

internal sealed class FileInfoWrapper : FileSystemInfoWrapper, IFileInfo
{
    private readonly FileInfo _file;

    public FileInfoWrapper(FileInfo file)
        : base(file) => _file = file;

    public long Length => _file.Length;

    public string Extension => _file.Extension;

    public IDirectoryInfo Directory => new DirectoryInfoWrapper(_file.Directory!);
}
