using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// This class contains the initial data to present while uploading to drive wizard.
    /// </summary>
    /// <remarks>
    /// It doesn't really works as a data model of the drive upload wizard. This is so that we can pass
    /// some initial data to the wizard such as destination selection. This will initialize the data for the
    /// wizard, but isn't meant to be the ongoing data model for the operation. We don't want to resolve things
    /// like cloud paths yet so the types of values that we allow to be assigned in this class will be restricted
    /// to only things that the user can already select.
    /// </remarks>
    internal sealed class InitialData : IInitialData
    {
        /// <summary>
        /// A null source list becomes an empty array, so readers never get null; the destination is
        /// stored as given.
        /// </summary>
        public InitialData(IEnumerable<IFileSystemPath> sourcePaths, FolderPath destinationPath)
        {
            SourcePaths = sourcePaths ?? Array.Empty<IFileSystemPath>();
            DestinationPath = destinationPath;
        }

        public IEnumerable<IFileSystemPath> SourcePaths { get; }

        public FolderPath DestinationPath { get; }
    }
}
