/*
 * A rendered command that is visible only when Shift is the sole modifier held at the moment
 * visibility is queried and the shift-right-click tray menu setting is on. Ctrl+Shift, for
 * example, hides it.
 */
using System.Windows.Forms;

using Melvitia.Applications.Tray.Utilities;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Commands
{
    internal class ShiftClickCommand : RenderedCommand
    {
        public ShiftClickCommand(
            CommandId id,
            string name,
            RenderedCommandOptions options = RenderedCommandOptions.None,
            string iconSource = null,
            string toolbarDisplayName = null) :
            base(id, name, options, iconSource, toolbarDisplayName)
        {
        }

        public override bool IsVisible() =>
            Control.ModifierKeys == Keys.Shift && TrayConfigurationSettings.EnableShiftRightClickTrayMenu;
    }
}
