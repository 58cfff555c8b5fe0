/*
 * Disposable update dialog presenter that reports whether the check-for-update dialog is open.
 */
using System;

namespace Melvitia.Applications.Tray.Updates
{
    internal interface IUpdateDialogPresenter : IDisposable
    {
        void ShowDialog(UpdateInstructions updateInfo);
        bool IsCheckForUpdateDialogShown { get; }
    }
}
