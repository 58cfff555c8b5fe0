using System.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

internal sealed class DirectoryInfoWrapper : FileSystemInfoWrapper, IDirectoryInfo
{
    public DirectoryInfoWrapper(DirectoryInfo directory)
        : base(directory)
    {
    }
}
