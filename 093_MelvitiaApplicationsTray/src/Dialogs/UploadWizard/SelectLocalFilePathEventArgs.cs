/*
 * Event data carrying one local data location, exposed as LocalFilePath; the constructor throws
 * ArgumentNullException on null, so the property is never null.
 */
using System;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class SelectLocalFilePathEventArgs : EventArgs
    {
        public SelectLocalFilePathEventArgs(LocalDataLocation localPathLocation)
        {
            LocalFilePath = localPathLocation ?? throw new ArgumentNullException(nameof(localPathLocation));
        }

        public LocalDataLocation LocalFilePath { get; }
    }
}
