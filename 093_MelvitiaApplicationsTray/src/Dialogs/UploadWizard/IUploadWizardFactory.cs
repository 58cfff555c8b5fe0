/*
 * Builds upload wizards, optionally seeded with a destination folder and source paths; an event
 * hands out the view models it creates.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IUploadWizardFactory
    {
        event Action<UploadWizardViewModel> UploadWizardViewModelCreated;

        UploadWizard CreateUploadWizard(FolderPath destinationPath = null, IEnumerable<IFileSystemPath> sourcePaths = null);
    }
}
