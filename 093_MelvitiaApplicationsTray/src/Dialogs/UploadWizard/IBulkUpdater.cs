/*
 * Opens an update scope as an IDisposable, with IsUpdating telling whether one is active.
 */
using DevExpress.Mvvm;
using System;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IBulkUpdater
    {
        IDisposable BeginUpdate();
        bool IsUpdating { get; }
    }
}
