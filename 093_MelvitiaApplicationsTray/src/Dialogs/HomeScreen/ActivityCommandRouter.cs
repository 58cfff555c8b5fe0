/*
 * Routes home-screen activity requests: it raises an analytics event for each executed command and
 * passes out the toolbar commands in whatever order the injected organizer supplies. The organizer
 * is its only state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Interfaces;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    internal class ActivityCommandRouter : IActivityCommandRouter, IAnalyzableViewModel
    {
        #region Public members
        /// <summary>
        /// Initialized with an empty delegate, so the event always has a handler even when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler<CommandInfoEventArgs>? CommandExecuting = delegate { };
        #endregion

        #region Private members
        private readonly IApplicationHomeCommandOrganizer _commandOrganizer;
        #endregion

        public ActivityCommandRouter(IApplicationHomeCommandOrganizer commandOrganizer)
        {
            Autodesk.Extensions.Check.IsNotNull(commandOrganizer, "commandOrganizer");
            _commandOrganizer = commandOrganizer;
        }

        /// <summary>
        /// The three identifiers are packed into one event args object for subscribers.
        /// </summary>
        public void LogExecuteCommandAnalytic(string commandId, string jobCommandId, string commandSource)
        {
            CommandExecuting?.Invoke(this, new CommandInfoEventArgs(commandId, jobCommandId, commandSource));
        }

        public IEnumerable<ICommand> GetToolbarOrderedCommands()
        {
            return _commandOrganizer.GetToolbarOrderedCommands();
        }
    }
}
