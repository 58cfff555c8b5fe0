/*
 * The data a wizard starts with: the source paths and the destination folder.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IInitialData
    {
        IEnumerable<IFileSystemPath> SourcePaths { get; }
        FolderPath DestinationPath { get; }
    }
}
