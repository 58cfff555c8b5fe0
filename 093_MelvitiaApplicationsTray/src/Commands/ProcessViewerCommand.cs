/*
 * Shift-click entry that routes CommandId.ProcessViewer to the legacy "Tray.ProcessViewer" item,
 * which it runs even while that item is hidden.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class ProcessViewerCommand : ShiftClickLegacyCommand
    {
        public ProcessViewerCommand(ILegacyCommandRouter router) : base(
            CommandId.ProcessViewer,
            "Tray.ProcessViewer",
            Resources.DMProcessViewerItemText,
            router)
        {
        }
    }
}
