using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Outcome of adding local data to a drive.
    /// </summary>
    internal sealed record AddToDriveResults(IEnumerable<FilePath> FailedReferenceUpdates, IEnumerable<AddDataSetFileToCopy> FilesCopied);
}
