/*
 * Builds an IDataIngestionModel from the raw source paths; the cancellation token lets the caller
 * stop the build.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDataIngestionModelCreator
    {
        IDataIngestionModel CreateDataIngestionModel(IEnumerable<FileSystemPath> sourcePaths, CancellationToken cancellationToken);
    }
}
