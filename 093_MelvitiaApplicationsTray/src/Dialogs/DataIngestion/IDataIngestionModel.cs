/*
 * Holds the expanded source paths and any localized errors from expanding them, and reports
 * whether there is nothing to add. It copies the set into a destination folder with progress
 * reporting and cancellation.
 */
using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDataIngestionModel
    {
        IEnumerable<FileSystemPath> ExpandedSourcePaths { get; }
        IEnumerable<string> ExpandSourcePathsLocalizedErrors { get; }

        bool IsEmpty { get; }

        AddToDriveResults AddToDrive(FolderPath destinationFolderPath, IProgress<DriveDataSetProgress> progress, CancellationToken ct);
    }
}
