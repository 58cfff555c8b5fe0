using System.Windows.Forms;

using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Hidden unless Shift is held and the Shift right-click menu setting is turned on.
    /// </summary>
    internal class ShiftClickLegacyCommand : LegacyCommand
    {
        /// <summary>
        /// 1. Close to scratch but matches the legacy behavior. Only shows the menu item when shift clicked while the
        /// menu item is showing. The user could stop holding shift after the menu is opened.
        /// 2. Simple, everything is driven through the auto-generated shift clickable command.
        /// </summary>
        public ShiftClickLegacyCommand(
            CommandId id,
            string legacyId,
            string name,
            ILegacyCommandRouter legacyRouter) : base(id, legacyId, name, legacyRouter)
        {
        }

        /// <summary>
        /// ModifierKeys is read each time visibility is asked, so the item appears only if Shift is
        /// held exactly then. Shift plus any other modifier does not match.
        /// </summary>
        public override bool IsVisible() =>
            Control.ModifierKeys == Keys.Shift && TrayConfigurationSettings.EnableShiftRightClickTrayMenu;

        /// <summary>
        /// Such an item is normally hidden in the older menu, so it is made visible for the click.
        /// </summary>
        public override void Execute(object parameter)
        {
            _legacyRouter.ExecuteRegardlessOfVisibility(_legacyId);
        }
    }
}
