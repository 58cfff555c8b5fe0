using System;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    /// <summary>
    /// Raises CommandExecuting when a user-initiated command runs, so analytics can record it.
    /// </summary>
    internal interface IAnalyzableViewModel
    {
        /// <summary>
        /// Args carry the details of the command being run.
        /// </summary>
        event EventHandler<CommandInfoEventArgs> CommandExecuting;
    }
}
