using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IInventorProjectResolver
{
    (bool success, FilePath projectFile) GetInventorProjectFile( IEnumerable<FilePath> sourceFiles, IntPtr parentWindowHandle = default);
}
