using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IInventorProjectResolver
{
    (bool success, FilePath projectFile) GetInventorProjectFile( IEnumerable<FilePath> sourceFiles, IntPtr parentWindowHandle);
}
