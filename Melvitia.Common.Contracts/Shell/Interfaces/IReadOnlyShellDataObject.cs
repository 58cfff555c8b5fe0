using System.Collections.Generic;
using System.Text;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Shell;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IReadOnlyShellDataObject
{
    string? Read(string key);

    IEnumerable<FileSystemPath> GetFilePaths();

    void SetFilePaths(IEnumerable<FileSystemPath> fileSystemPaths);

    IEnumerable<ShellDataObjectFileDescriptor> GetFileDescriptors();

    void Write(string key, string data);
}
