/*
 * Shift-click entry that routes CommandId.FileActionsList to the legacy "Tray.FileActionsList"
 * item, which it runs even while that item is hidden.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class FileActionsListCommand : ShiftClickLegacyCommand
    {
        public FileActionsListCommand(ILegacyCommandRouter router) : base(
            CommandId.FileActionsList,
            "Tray.FileActionsList",
            Resources.ViewFileActionsList,
            router)
        {
        }
    }
}
