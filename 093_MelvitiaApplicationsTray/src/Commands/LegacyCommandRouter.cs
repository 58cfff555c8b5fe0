/*
 * Looks up legacy tray menu items by id and exposes each item's text, enabled state, checked state
 * and click action to LegacyCommand. Initialize must be called first with the menu set, because
 * any member that touches LegacyMenus before then throws. When a lookup finds no item, the result
 * falls back without an error: an empty name, not executable, not checked, and the click is
 * skipped.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Autodesk.Common.Exceptions;
using Autodesk.Extensions;

using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Commands
{
    internal class LegacyCommandRouter : ILegacyCommandRouter
    {
        private ITrayMenuItems _legacyMenus;
        private ITrayMenuItems LegacyMenus => _legacyMenus.GetNonNullOrThrowWithCustomMessage(nameof(_legacyMenus), "LegacyMenus accessed before calling Initialize", nameof(LegacyMenus));

        [MemberNotNull(nameof(_legacyMenus))]
        public void Initialize(ITrayMenuItems legacyMenus)
        {
            Check.IsNotNull(legacyMenus, nameof(legacyMenus));

            _legacyMenus = legacyMenus;
        }

        public void RefreshState() => LegacyMenus.RefreshState();

        public string GetName(string commandId)
        {
            var menuItem = LegacyMenus.FindMenuItem(commandId);

            if (menuItem == null)
            {
                return string.Empty;
            }

            return menuItem.Text;
        }

        public bool CanExecute(string commandId)
        {
            var menuItem = LegacyMenus.FindMenuItem(commandId);

            if (menuItem == null)
            {
                return false;
            }

            return menuItem.Enabled;
        }

        public void Execute(string commandId)
        {
            var menuItem = LegacyMenus.FindMenuItem(commandId);

            if (menuItem == null)
            {
                return;
            }

            menuItem.PerformClick();
        }

        public void ExecuteRegardlessOfVisibility(string commandId)
        {
            var menuItem = LegacyMenus.FindMenuItem(commandId);

            if (menuItem == null)
            {
                return;
            }

            // Available is read instead of Visible because Visible reports false whenever the
            // parent menu is off screen, while Available holds the item's own setting.
            var visible = menuItem.Available;

            try
            {
                // PerformClick raises Click only for items that are enabled and available, so a
                // hidden item is made visible for the duration of the click.
                menuItem.Visible = true;
                menuItem.PerformClick();
            }
            finally
            {
                // Runs even if the click handler throws, so the item's original visibility is
                // always restored.
                menuItem.Visible = visible;
            }
        }

        public bool IsChecked(string commandId)
        {
            // Only ToolStripMenuItem has a Checked state, so other item types report false, just
            // as a missing item does.
            var menuItem = LegacyMenus.FindMenuItem(commandId) as ToolStripMenuItem;

            if (menuItem == null)
            {
                return false;
            }

            return menuItem.Checked;
        }

        public bool IsApplicationUpdateAvailable() => LegacyMenus.IsUpdateAvailable();
    }
}
