/*
 * Supplies the home screen's commands in two orders, a general one and a toolbar one, and looks up
 * a single command by its CommandId.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Commands
{
    interface IApplicationHomeCommandOrganizer
    {
        IEnumerable<ICommand> GetOrderedCommands();
        IEnumerable<ICommand> GetToolbarOrderedCommands();
        ICommand GetCommand(CommandId id);
    }
}
