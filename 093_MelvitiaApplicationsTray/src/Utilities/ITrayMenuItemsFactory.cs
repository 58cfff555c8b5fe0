/*
 * Creates tray menu items bound to a Dispatcher, taking a delegate so the UpdateManager is fetched
 * only when needed.
 */
using System;
using System.Windows.Forms;
using System.Windows.Threading;
using Melvitia.Applications.Tray.Updates;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface ITrayMenuItemsFactory
    {
        ITrayMenuItems CreateTrayMenuItems(Dispatcher dispatcher, Func<UpdateManager> getUpdateManager);
    }
}
