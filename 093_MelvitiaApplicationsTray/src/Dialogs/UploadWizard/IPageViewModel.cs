/*
 * A wizard page's view model: completion state and status text with change events, hooks for
 * entering and completing the page, and error reporting from IErrorEncountered.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IPageViewModel : IErrorEncountered
    {
        event Action StatusTextChanged;
        event Action IsPageCompletedChanged;
        bool OnPageCompleting();
        bool IsPageCompleted();
        string GetStatusText();
        void OnPageEntered();
    }
}
