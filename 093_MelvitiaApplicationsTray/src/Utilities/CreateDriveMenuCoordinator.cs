/*
 * Adds create-drive entries to the tray menu and clears them, driven by events from the notifier
 * passed to the constructor. Subscription happens in the constructor, so a coordinator reacts only
 * after it is built. Each creatable-drive event adds one item through the menu-items object and
 * then pushes that object's full item list to the process icon. A clear event empties the
 * connect-to items.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Server.Core.Providers;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Utilities.Controls;

namespace Melvitia.Applications.Tray.Utilities
{
    internal class CreateDriveMenuCoordinator
    {
        private readonly ICreatableDriveNotifier _driveNotifier;
        private readonly ProcessIcon _processIcon;
        private readonly ITrayMenuItems _menuItems;

        public CreateDriveMenuCoordinator(ICreatableDriveNotifier driveNotifier, ProcessIcon processIcon, ITrayMenuItems menuItems)
        {
            Check.IsNotNull(driveNotifier, nameof(driveNotifier));
            Check.IsNotNull(processIcon, nameof(processIcon));
            Check.IsNotNull(menuItems, nameof(menuItems));

            _driveNotifier = driveNotifier;
            // The handlers are attached before _processIcon and _menuItems are set, so they rely
            // on the notifier not raising an event during the constructor.
            _driveNotifier.DriveCreatable += DriveNotifier_DriveCreatable;
            _driveNotifier.CreatableDrivesCleared += DriveNotifier_CreatableDrivesCleared;
            _processIcon = processIcon;
            _menuItems = menuItems;
        }

        private void DriveNotifier_CreatableDrivesCleared(object sender, EventArgs e)
        {
            _menuItems.ClearConnectTo();
        }

        private void DriveNotifier_DriveCreatable(object sender, CreatableDriveEventArgs e)
        {
            // The menu item gets its own copy of the event's image, so the two images are separate
            // objects.
            var imageClone = (System.Drawing.Image)e.Image.Clone();
            _menuItems.AddCreateDriveMenuItem(e.DriveName, e.DriveTypeName, e.DriveVersion, imageClone, e.CreateDriveAction);
            _processIcon.UpdateMenuItems(_menuItems.MenuItems);
        }
    }
}
