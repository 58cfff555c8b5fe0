/*
 * User settings: whether the welcome dialog has been shown, and the selected drive id.
 */
using System;
#nullable enable

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface IAutodeskUserSettings
    {
        bool WelcomeDialogHasBeenShown { get; set; }
        Guid SelectedDriveId { get; set; }
    }
}
