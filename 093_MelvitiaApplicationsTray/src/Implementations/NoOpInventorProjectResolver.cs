/*
 * Resolver that never requires a project file. Every call reports success with no file.
 */
using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Implementations
{
    public class NoOpInventorProjectResolver : IInventorProjectResolver
    {
        public (bool success, FilePath projectFile) GetInventorProjectFile(
            IEnumerable<FilePath> sourceFiles, IntPtr parentWindowHandle)
        {
            // (true, null) has the same meaning as the real resolver's "nothing needs a project"
            // case.
            return (true, null);
        }
    }
}
