/*
 * Analyzable view model that logs executed commands with their job command and source, and lists
 * toolbar commands in display order.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Melvitia.Applications.Tray.Dialogs.HomeScreen;

namespace Melvitia.Applications.Tray.Interfaces
{
    internal interface IActivityCommandRouter : IAnalyzableViewModel
    {
        void LogExecuteCommandAnalytic(string commandId, string jobCommandId, string commandSource);
        IEnumerable<ICommand> GetToolbarOrderedCommands();
    }
}
