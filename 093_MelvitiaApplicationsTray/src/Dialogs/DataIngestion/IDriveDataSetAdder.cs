/*
 * Adds files to a mounted drive in two steps. CreateAddDataSet packs the source files, root, empty
 * folders, target, related-data path and reference edges into an AddDataSet. AddToDrive then
 * copies that set with progress and cancellation, and deleteSourceAfterCopy chooses whether the
 * sources are removed.
 */
using Autodesk.Common.IO;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDriveDataSetAdder
    {
        AddDataSet CreateAddDataSet(IEnumerable<FilePath> sourceFiles, FolderPath sourceRootFolderPath, IEnumerable<FolderPath> sourceEmptyFolders, FolderPath targetFolderPath, FolderRelativePath relatedDataPath, IEnumerable<LocalFileEdge> references);
        AddToDriveResults AddToDrive(AddDataSet dataSet, IProgress<DriveDataSetProgress> progress, CancellationToken ct, bool deleteSourceAfterCopy);
        IMountedDrive MountedDrive { get; }
    }
}
