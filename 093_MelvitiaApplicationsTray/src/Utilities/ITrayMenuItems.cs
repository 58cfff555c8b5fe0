/*
 * Holds the tray context menu's ToolStrip items. SetData supplies the services and process icon,
 * and RefreshState updates the items. Items can be looked up by string id, and create-drive
 * entries are added for each provider with an action that receives a window handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Server.Core.Service;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface ITrayMenuItems : IDisposable
    {
        void RefreshState();
        ToolStripItem FindMenuItem(string id);
        bool IsUpdateAvailable();
        IEnumerable<ToolStripItem> MenuItems { get; }
        ToolStripItem PendingActionsMenuItem { get; }
        void SetData(IMelvitiaServices melvitiaServices, ProcessIcon processIcon);
        void SetUpdateAvailableBasedOnDownloadLocation();
        IEnumerable<ToolStripItem> GetEssentialMenuItems();
        void ClearConnectTo();
        ToolStripItem AddCreateDriveMenuItem(string providerDisplayName, string providerTypeName, string providerVersion, Image image, Action<IntPtr> action);
    }
}
