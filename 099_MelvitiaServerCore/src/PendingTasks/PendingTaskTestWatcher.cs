/*
 * Writes a test log entry each time the pending tasks manager adds or removes a task. The watcher
 * subscribes in its constructor and unsubscribes in Dispose, so it keeps logging, and the manager
 * keeps a reference to it, until it is disposed. The factory stores the interactive object and the
 * manager and passes them to every watcher it creates.
 */
using System;
using Melvitia.Server.Core.Utils;
using Autodesk.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.Server.Core.PendingTasks
{
	internal sealed class PendingTaskTestWatcher : LogForTestBase, IPendingTaskTestWatcher, IDisposable
	{
		private readonly IPendingTasksManager _pendingTaskManager;

		public PendingTaskTestWatcher(IInteractive interactive, IPendingTasksManager pendingTaskManager)
			: base(interactive)
		{
			// Throws before any handler is attached, so a failed construction leaves no
			// subscription behind.
			pendingTaskManager.IsNotNull(nameof(pendingTaskManager));
			_pendingTaskManager = pendingTaskManager;
			_pendingTaskManager.PendingTaskAdded += OnPendingTaskAdded;
			_pendingTaskManager.PendingTaskRemoved += OnPendingTaskRemoved;
		}

		private void OnPendingTaskAdded(object sender, PendingTasksEventArgs e)
		{
			// The event args are not read; only the event name is logged, with an empty detail.
			LogForTest("PendingTaskManager.PendingTaskAdded", "");
		}

		private void OnPendingTaskRemoved(object sender, PendingTasksEventArgs e)
		{
			LogForTest("PendingTaskManager.PendingTaskRemoved", "");
		}

		public void Dispose()
		{
			_pendingTaskManager.PendingTaskAdded -= OnPendingTaskAdded;
			_pendingTaskManager.PendingTaskRemoved -= OnPendingTaskRemoved;
		}
	}

	internal sealed class PendingTaskTestWatcherFactory : IPendingTaskTestWatcherFactory
	{
		private IInteractive _interactive;
		private IPendingTasksManagerInternal _pendingTaskManager;
		/// <summary>
		/// Nothing is checked here; a null manager fails only when Create builds a watcher.
		/// </summary>
		public PendingTaskTestWatcherFactory(
			IInteractive interactive,
			IPendingTasksManagerInternal pendingTasksManager)
		{
			_interactive = interactive;
			_pendingTaskManager = pendingTasksManager;
		}
		public IPendingTaskTestWatcher Create()
		{
			return new PendingTaskTestWatcher(_interactive, _pendingTaskManager);
		}
	}
}
