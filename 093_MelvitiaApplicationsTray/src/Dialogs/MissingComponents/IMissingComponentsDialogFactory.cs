/*
 * Creates the missing-components window, given an action that opens the help site.
 */
using Melvitia.Common.Utilities;
using System;

namespace Melvitia.Applications.Tray.Dialogs.MissingComponents
{
    internal interface IMissingComponentsDialogFactory
    {
        IWindow Create(Action goToHelpSite);
    }
}
