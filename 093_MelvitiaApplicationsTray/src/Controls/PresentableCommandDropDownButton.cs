/*
 * Turns a button into a drop-down: clicking it opens a context menu built from an ordered command
 * list instead of running a command of its own. Setup must run first, because it creates the
 * nested builder and builds the menu at once; until then a click does nothing. A menu item click
 * goes to the supplied executor when one is given. Otherwise it runs the command directly with a
 * null parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Wpf;

namespace Melvitia.Applications.Tray.Controls
{
    internal class PresentableCommandDropDownButton : Button
    {
        // ReSharper disable once InconsistentNaming
        private DropDownButtonContextMenuBuilder _contextMenuBuilder;

        private sealed class DropDownButtonContextMenuBuilder : ContextMenuBuilder
        {
            private readonly Action _refreshCommands;
            private readonly Action<ICommand> _commandExecutor;

            public DropDownButtonContextMenuBuilder(IEnumerable<ICommand> orderedCommands, Action refreshCommands, Action<ICommand> commandExecutor)
                : base(orderedCommands)
            {
                _refreshCommands = refreshCommands;
                _commandExecutor = commandExecutor;
            }

            protected override void BindClickEvent(IRenderedCommand command, MenuItem menuItem)
            {
                menuItem.Click += delegate
                {
                    if (_commandExecutor != null)
                    {
                        _commandExecutor(command);
                    }
                    else
                    {
                        command.Execute(null);
                    }
                };
            }

            protected override void RefreshCommands()
            {
                // A null refresh delegate is allowed and is simply skipped.
                _refreshCommands?.Invoke();
            }
        }

        public void Setup(IEnumerable<ICommand> orderedCommands, Action refreshCommands, Action<ICommand> commandExecutor)
        {
            _contextMenuBuilder = new DropDownButtonContextMenuBuilder(orderedCommands, refreshCommands, commandExecutor);
            _contextMenuBuilder.Initialize(this);
        }
        
        /// <summary>
        /// Opens the menu from code through the same path as a user click.
        /// </summary>
        public void PerformClick()
        {
            OnClick();
        }

        protected override void OnClick()
        {
            _contextMenuBuilder?.Display(this);
        }
    }
}
