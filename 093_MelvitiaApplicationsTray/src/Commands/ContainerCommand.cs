/*
 * Holds a name and a sequence of child commands for a submenu. It keeps Command's defaults, so the
 * container itself is disabled and does nothing.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Commands
{
    internal class ContainerCommand : Command
    {
        public ContainerCommand(string name, IEnumerable<ICommand> commands)
        {
            Name = name;
            Commands = commands;
        }

        public string Name { get; }

        public IEnumerable<ICommand> Commands { get; }
    }
}
