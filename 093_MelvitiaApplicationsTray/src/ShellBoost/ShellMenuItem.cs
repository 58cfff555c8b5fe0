/*
 * Wraps a command as a shell menu item whose properties read straight from the command. The
 * command's child commands are converted recursively, when the item is constructed, into a tree of
 * nested items.
 */
using Autodesk.Extensions.OpenTracing;
using System;
using System.Linq;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Autodesk.Extensions;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.ShellBoost
{
    public class ShellMenuItem : IShellMenuItem
    {
        public ShellMenuItem(Command command)
        {
            Check.IsNotNull(command, nameof(command));
            _command = command;

            // The whole child tree is built eagerly here, and a null child list becomes an empty
            // array. ChildMenus keeps the structure that existed at construction, while the other
            // properties read the command each time they are accessed.
            ChildMenus = _command.ChildCommands != null
                ? _command.ChildCommands
                    .Select(i => new ShellMenuItem(i))
                    .ToArray<IShellMenuItem>()
                : Array.Empty<IShellMenuItem>();
        }
            
        private readonly Command _command;

        public string Name => _command.DisplayName;

        public string Id => _command.Id;

        public bool IsDefault => _command.IsDefaultCommand;

        public bool IsChecked => _command.IsChecked;

        public bool IsBeginningOfGroup => _command.IsBeginningOfGroup;
        
        public bool IsEnabled => _command.IsEnabled;

        public IShellMenuItem[] ChildMenus { get; }
    }
}
