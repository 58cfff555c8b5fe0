/*
 * Records a command and its context so it can be replayed later through ExecuteCommandReplay. The
 * constructor stores the container as a relative path and resolves the item ids into pending task
 * files, which keeps paths rather than raw ids. Apply rebuilds a fresh CommandContext by looking
 * those paths up again, which yields current item ids for the container and items. It sets
 * on-demand progress before replaying. Only the "Platform.Sync" command reports its files as
 * potential uploads; any other command, or a null command, logs a warning and reports none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

using Extensions = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Extensions;

namespace Melvitia.Server.Core.PendingTasks
{
    [DataContract]
    class PendingCommand : PendingTask
    {
        /// <summary>
        /// Backing field for Context; the property setter guards it against null.
        /// </summary>
        CommandContext _commandContext;

        [DataMember]
        string ContainerRelativePath { get; set; }

        [DataMember]
        CommandContext Context
        {
            get { return _commandContext; }
            set
            {
                // Any assignment of null, including the one made in the constructor, throws.
                if (value == null)
                    throw new ArgumentNullException("value", "Command Context cannot be null.");

                _commandContext = value;
            }
        }

        [DataMember]
        Command Command { get; set; }

        public PendingCommand(ExecutionContext executionContext, IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager,
            Guid providerId, Command command, CommandContext context)
            : base(service, pendingTasksManager, providerId)
        {
            // The context is checked before use because its container id and item ids are read
            // below.
            if (context == null)
                throw new ArgumentNullException("context");

            // Callers may pass null; a default ExecutionContext is then used for resolving the
            // items.
            if (executionContext == null)
                executionContext = new ExecutionContext();

            Context = context;
            Command = command;

            // Only the container's relative path is kept; its id is looked up again from this path
            // when the command is replayed.
            this.ContainerRelativePath = context.ContainerId.ToMelvitiaId().RelativePath;

            var coreItems = DesktopConnectorService.CoreItemsFromIds(executionContext, context.ItemIds);
            // If item resolution returns null, the task simply holds no files.
            if (coreItems != null)
            {
                foreach (var coreItem in coreItems)
                    this.PendingTaskFileCollection.Add(new PendingTaskFile(this.DesktopConnectorService, coreItem));
            }

            // With a null command the Action is left unset.
            if (command != null)
                this.Action = command.DisplayName;
        }

        internal override bool Apply(IntPtr parentWindow)
        {
            var executionContext = new ExecutionContext
            {
                ParentWindowHandle = parentWindow,
                TaskId = TaskId
            };

            // The context is rebuilt from stored paths instead of reusing the stored context's
            // ids.
            var commandContext = BuildCommandContextBeforeApply(parentWindow, executionContext);
            commandContext.ProgressStyle = ProgressStyle.OnDemand;

            DesktopConnectorService.ExecuteCommandReplay(executionContext, Command, commandContext);
            return true;
        }

        internal override IEnumerable<RelativePath> PotentialUploadFiles()
        {
            // A null Command gives a null Id and falls to the default branch.
            switch (Command?.Id)
            {
                case "Platform.Sync":
                    return PendingTaskFiles.Select(p => p.RelativePath);
                default:
                    {
                        Logger?.Log(LogType.Warning,
                            "Found a Pending Task for Command {CommandName}. The potential upload list will not reflect any files for this command",
                            Command?.Id);

                        return Array.Empty<RelativePath>();
                    }
            }
        }

        protected CommandContext BuildCommandContextBeforeApply(IntPtr parentWindow, ExecutionContext context)
        {
            // Only WorkspaceRoot and AllowGUICommands are carried over from the stored context;
            // the container and item ids are filled in below from the path lookup.
            var commandContext = new CommandContext(_commandContext.WorkspaceRoot)
            {
                AllowGUICommands = _commandContext.AllowGUICommands,
                ParentWindowHandle = parentWindow,
            };

            var containerRelativePath = new RelativePath(ContainerRelativePath);

            var relativePathsFromCommand = PendingTaskFiles.Select(a => a.RelativePath.Value);
            // The container path goes into the same lookup as the item paths, so one call resolves
            // both; for container "A" with items "A/x" and "A/y", three paths are looked up.
            var relativePaths = new[] { containerRelativePath.Value }.Concat(relativePathsFromCommand);

            var providerAccessor = PendingTaskUtil.GetProviderById(this);
            var itemMapByPath = DesktopConnectorService.GetItemMapByPathsLegacy(context.ToCoreExecutionContext(providerAccessor.Facilities.ProcessManager), DataSourceId, relativePaths);
            var itemMapKeyRelativePath = new Dictionary<RelativePath, Item>();
            // Re-keying by RelativePath lets the container be found and removed using RelativePath
            // equality rather than raw string keys.
            foreach (var kvp in itemMapByPath)
                itemMapKeyRelativePath[new RelativePath(kvp.Key)] = kvp.Value;

            // Throws KeyNotFoundException if the lookup did not return the container.
            commandContext.ContainerId = itemMapKeyRelativePath[containerRelativePath].Id;
            // The container entry is removed so ItemIds holds only items; an item whose path
            // equals the container path is dropped as well.
            itemMapKeyRelativePath.Remove(containerRelativePath);

            // Because the dictionary keys are unique, duplicate item paths produce a single id.
            commandContext.ItemIds = itemMapKeyRelativePath.Values.Select(i => i.Id).ToArray();

            return commandContext;
        }
    }
}
