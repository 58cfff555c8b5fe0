/*
 * Shift-click entry that routes CommandId.ViewLogFile to the legacy "Tray.MessageViewer" item,
 * labelled with the message viewer resource text.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class ViewLogFileCommand : ShiftClickLegacyCommand
    {
        public ViewLogFileCommand(ILegacyCommandRouter router) : base(
            CommandId.ViewLogFile,
            "Tray.MessageViewer",
            Resources.LaunchNewMessageViewer,
            router)
        {
        }
    }
}
