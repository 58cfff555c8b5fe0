/*
 * Builds the missing-components dialog and makes it activate itself once its content first
 * renders. It then hands the dialog back wrapped as an IWindow.
 */
using Melvitia.Common.Utilities;
using System;

namespace Melvitia.Applications.Tray.Dialogs.MissingComponents
{
    internal sealed class MissingComponentsDialogFactory : IMissingComponentsDialogFactory
    {
        public IWindow Create(Action goToHelpSite)
        {
            var dialog = new MissingComponentsDialog(goToHelpSite);
            dialog.ContentRendered += (_, _) =>
            {
                dialog.Activate();
            };
            return new WindowWrapper(dialog);
        }
    }
}
