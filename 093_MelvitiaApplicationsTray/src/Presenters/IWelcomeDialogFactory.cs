/*
 * Creates the welcome dialog as an IWindow.
 */
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IWelcomeDialogFactory
    {
        IWindow CreateWelcomeDialog();
    }
}
