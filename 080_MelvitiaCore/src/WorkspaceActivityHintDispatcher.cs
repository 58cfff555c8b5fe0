/*
 * Turns workspace activity hints into WorkspaceActivity events and drops any hint whose path is
 * outside the workspace path. A move hint becomes two hints with the same source. The original
 * path is marked as moved out of scope and the destination path as moved into scope. Each of the
 * two hints is filtered on its own.
 */
using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    internal class WorkspaceActivityHintDispatcher : IWorkspaceActivityHintDispatcher
    {
        private readonly IWorkspaceLocationProvider _workspaceLocationProvider;
        private readonly ILogger _logger;

        public event EventHandler<WorkspaceActivityEventArgs> WorkspaceActivity;

        public WorkspaceActivityHintDispatcher(IWorkspaceLocationProvider workspaceLocationProvider, ILogger logger)
        {
            Check.IsNotNull(workspaceLocationProvider, nameof(workspaceLocationProvider));
            Check.IsNotNull(logger, nameof(logger));

            this._workspaceLocationProvider = workspaceLocationProvider;
            // Log entries from this class carry its name as context.
            this._logger = logger.CreateContextLogger(new[] { nameof(WorkspaceActivityHintDispatcher) });
        }

        public void RecordMoveHint(IWorkspaceActivityMoveHint moveHint)
        {
            // Each half is filtered on its own. For example, a move from outside the workspace
            // into it raises only the MovedIntoScope event.
            RecordHint(new WorkspaceActivityHint(moveHint.OriginalPath, WorkspaceActivityEventType.MovedOutOfScope, moveHint.Source));
            RecordHint(new WorkspaceActivityHint(moveHint.DestinationPath, WorkspaceActivityEventType.MovedIntoScope, moveHint.Source));
        }

        /// <summary>
        /// Raises the workspace activity event for an <see cref="IWorkspaceActivityHint"/> inside the workspace.
        /// </summary>
        /// <param name="hint">The hint being recorded.</param>
        public void RecordHint(IWorkspaceActivityHint hint)
        {
            // The workspace path is read from the provider on every call rather than cached.
            if (!Autodesk.Common.IO.Directory.IsDescendentOf(hint.Path.Value, _workspaceLocationProvider.WorkspacePath))
            {
                _logger.Trace("RecordHint skipped - path not in workspace: {Path}", hint.Path);
                return;
            }

            // This only feeds the trace line; the event is raised below with a null check in any
            // case.
            bool hasSubscribers = WorkspaceActivity != null;
            _logger.Trace("RecordHint: Path={Path}, EventType={EventType}, Source={Source}, HasSubscribers={HasSubscribers}",
                hint.Path, hint.EventType, hint.Source, hasSubscribers);

            var args = new WorkspaceActivityEventArgs(hint);
            this.WorkspaceActivity?.Invoke(this, args);
        }
    }
}
