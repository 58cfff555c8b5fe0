using System;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// One way of finding the Inventor project file for a source file.
    /// </summary>
    public interface IInventorProjectLocator
    {
        FilePath LocateInventorProjectFile(FilePath sourceFile, IntPtr parentWindowHandle);
    }
}
