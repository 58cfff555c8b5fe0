using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IReadOnlyShellDataObject
{
    string? Read(string key);
    IEnumerable<FileSystemPath> GetFilePaths();
    void SetFilePaths(IEnumerable<FileSystemPath> fileSystemPaths);
    void Write(string key, string data);
}
