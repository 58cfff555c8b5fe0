/*
 * A single event through which a component reports errors with ErrorEncounteredEventArgs.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IErrorEncountered
    {
        event EventHandler<ErrorEncounteredEventArgs> ErrorEncountered;
    }
}
