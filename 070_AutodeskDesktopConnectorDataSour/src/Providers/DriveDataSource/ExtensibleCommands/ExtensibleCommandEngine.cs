/*
 * Finds ExtensibleCommand exports in one assembly through System.Composition and hands them to the
 * caller. GetCommands appends the top-level commands, each with its nested children, to the
 * caller's own list. GetProviderCommands returns a flat list with every command enabled, and
 * ExecuteCommand dispatches by Id. The container is held until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;
namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands
{
    public abstract class ExtensibleCommandEngine : IDisposable
    {
        private readonly CompositionHost _container;
        private bool _disposed;
        /// <summary>
        /// Filled by SatisfyImports in the constructor with every ExtensibleCommand export the
        /// container finds.
        /// </summary>
        [ImportMany]
        public IEnumerable<ExtensibleCommand> AllCommands { get; set; }
        protected ExtensibleCommandEngine(Assembly currentAssembly)
        {
            _container = new ContainerConfiguration().WithAssembly(currentAssembly).CreateContainer();
            _container.SatisfyImports(this);
        }
        internal Command[] GetProviderCommands()
        {
            return AllCommands.Select(cmd => cmd.ToCommandWithoutChildren()).ToArray();
        }
        public virtual Command[] GetCommands(CommandContext context, IEnumerable<Command> currentCommands)
        {
            var commands = new List<Command>(currentCommands);
            // Only commands with no ParentId start a tree, and child commands appear under their
            // parent through ToCommand. OrderBy is stable, so equal SortOrder values keep import
            // order.
            foreach (var cmd in AllCommands.Where(cmd => string.IsNullOrEmpty(cmd.ParentId) && cmd.IsAvailable(context)).OrderBy(cmd => cmd.SortOrder))
            {
                commands.Add(cmd.ToCommand(context, AllCommands));
            }

            return commands.ToArray();
        }
        public virtual CommandResult ExecuteCommand(string commandId, CommandContext context)
        {
            // Ids are matched ignoring case and the first match wins; no match raises
            // ArgumentException.
            var command = AllCommands.Where(c => c.Id.Equals(commandId, StringComparison.OrdinalIgnoreCase));
            if (command.Any())
            {
                return command.First().ExecuteCommand(context);
            }

            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Unable to find command {0}", commandId));
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The _disposed flag makes repeated calls harmless, and the container is released only on
        /// the explicit Dispose path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing && _container != null)
            {
                _container.Dispose();
            }

            _disposed = true;
        }
    }
}
