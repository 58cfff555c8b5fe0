/*
 * Turns an ordered list of job commands into WPF menu items and wires each item's click to run its
 * command. AddCommands walks the list once, creating a MenuItem for each job command and a
 * Separator for each separator entry, and binds the click handler as each item is created. A click
 * goes through the injected executor when one was supplied, handing it the command's ids, its
 * execute delegate and whether the home screen should hide. Without an executor, the command runs
 * directly with a null parameter.
 */
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Core.JobCommands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay.JobContextMenu
{
    internal class JobContextMenuBuilder : ContextMenuBuilder, IJobContextMenuBuilder
    {
        /// <summary>
        /// May be null; the click handler checks it at click time, not at construction.
        /// </summary>
        private readonly Func<CommandId, JobCommandId, Func<object, System.Threading.Tasks.Task>, bool, System.Threading.Tasks.Task> _contextMenuCommandExecutor;

        public JobContextMenuBuilder(
            IEnumerable<JobContextMenuCommandBase> orderedCommands,
            Action refreshCommands,
            Func<CommandId, JobCommandId, Func<object, System.Threading.Tasks.Task>, bool, System.Threading.Tasks.Task> contextMenuCommandExecutor)
            : base(orderedCommands)
        {
            _contextMenuCommandExecutor = contextMenuCommandExecutor;
        }

        protected override void BindClickEvent(IRenderedCommand command, MenuItem menuItem)
        {
            // Commands of any other type get no click handler.
            if (!(command is JobContextMenuCommand homeScreenJobCommand))
            {
                return;
            }

            async void OnClick(object sender, RoutedEventArgs args)
            {
                if (_contextMenuCommandExecutor != null)
                {
                    await _contextMenuCommandExecutor(command.Id, command.JobCommandId, homeScreenJobCommand.ExecuteAsync, homeScreenJobCommand.HideHomeScreenOnExecute);
                }
                else
                {
                    await homeScreenJobCommand.ExecuteAsync(null);
                }

            }

            menuItem.Click += OnClick;
        }

        protected override void AddCommands(IEnumerable<ICommand> orderedCommands, ItemCollection collection)
        {
            foreach (var item in orderedCommands)
            {
                if (item is JobContextMenuCommand jobCommand)
                {
                    // The header, checked state and checkability are read once here, so the item
                    // shows the command as it was when the menu was built.
                    var compiledMenuItem = new MenuItem
                    {
                        Header = jobCommand.GetName(),
                        Tag = jobCommand,
                        IsChecked = jobCommand.GetChecked(),
                        IsCheckable = jobCommand.IsCheckable
                    };
                    BindClickEvent(jobCommand, compiledMenuItem);
                    collection.Add(compiledMenuItem);
                    continue;
                }

                if (item is SeparatorJobContextMenuCommand)
                {
                    collection.Add(new Separator());
                }
            }
        }
    }
}
