/*
 * Keeps one menu builder per job, keyed by the job's unique id, and answers whether a job has
 * anything to show in its context menu. AddOrUpdate converts a job's ordered commands into menu
 * commands, pairing each with the presenter registered for its command id, and replaces any
 * earlier builder for that job. An empty command list stores null rather than removing the key.
 * Lookups and HasVisibleCommands then treat that job as having no menu.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay.JobContextMenu
{
    internal class JobContextMenuManager : IJobContextMenuManager
    {
        private readonly Func<CommandId, JobCommandId, Func<object, Task>, bool, Task> _contextMenuCommandExecutor;
        /// <summary>
        /// Values may be null for jobs whose command list was empty; ConcurrentDictionary allows
        /// adds, removals and lookups from several threads.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, JobContextMenuBuilder> _menuBuilders = new ConcurrentDictionary<Guid, JobContextMenuBuilder>();
        private readonly List<IJobContextMenuPresenter> _jobContextMenuPresenters = new List<IJobContextMenuPresenter>();

        public JobContextMenuManager(Func<CommandId, JobCommandId, Func<object, Task>, bool, Task> contextMenuCommandExecutor, IEnumerable<IJobContextMenuPresenter> jobContextMenuPresenters)
        {
            _contextMenuCommandExecutor = contextMenuCommandExecutor;
            _jobContextMenuPresenters.AddRange(jobContextMenuPresenters);
        }

        /// <summary>
        /// Returns null for an unknown id and for a job whose command list was empty.
        /// </summary>
        public IJobContextMenuBuilder this[Guid jobUniqueId] => _menuBuilders.TryGetValue(jobUniqueId, out var builder) ? builder : null;

        /// <summary>
        /// Skips the null entries stored for jobs with no commands.
        /// </summary>
        public void ResetInitialization()
        {
            foreach (var jobContextMenuBuilder in _menuBuilders.Values)
            {
                jobContextMenuBuilder?.ResetInitialization();
            }
        }

        public void AddOrUpdate(Guid jobUniqueId, IReadOnlyList<IJobCommand> orderedJobCommands)
        {
            if (orderedJobCommands.Count == 0)
            {
                _menuBuilders[jobUniqueId] = null;
                return;
            }

            var jobContextMenuCommands = new List<JobContextMenuCommandBase>();
            foreach (var jobCommand in orderedJobCommands)
            {
                if (jobCommand.Id == JobCommandId.Separator)
                {
                    jobContextMenuCommands.Add(new SeparatorJobContextMenuCommand());
                    continue;
                }

                // SingleOrDefault gives null when no presenter matches and throws if two
                // presenters share the same command id.
                var jobContextMenuPresenter =
                    _jobContextMenuPresenters.SingleOrDefault(p => p.JobCommandId == jobCommand.Id);
                jobContextMenuCommands.Add(new JobContextMenuCommand(jobCommand, jobContextMenuPresenter));
            }

            // No refresh action is passed, and every builder shares the manager's executor.
            _menuBuilders[jobUniqueId] = new JobContextMenuBuilder(jobContextMenuCommands, null, _contextMenuCommandExecutor);
        }

        public void Remove(Guid jobUniqueId)
        {
            _menuBuilders.TryRemove(jobUniqueId, out _);
        }

        public bool HasVisibleCommands(Guid jobUniqueId)
        {
            if (!_menuBuilders.ContainsKey(jobUniqueId))
            {
                return false;
            }

            // A null builder, stored for an empty command list, counts as having no visible
            // commands.
            return _menuBuilders[jobUniqueId]?.HasVisibleItems() ?? false;
        }
    }
}
