/*
 * Turns every permissions-changed event into a sync manager job refresh marked as not coming from
 * local activity. The handler is attached in the constructor and detached in Dispose, and any
 * later Dispose calls do nothing.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Core.Permissions;
using Melvitia.Core.Permissions.Notifications;

namespace Melvitia.Core
{
	/// <summary>
	/// This class listens for permission changed events and triggers a sync manager jobs refresh.
	/// </summary>
	internal sealed class PermissionsChangedToSyncManagerMediator : IDisposable
	{
		private readonly ISyncManagerTriggers _syncManagerTriggers;
		private readonly IPermissionsManager _permissionsManager;
		/// <summary>
		/// Ensures that Dispose detaches the handler only once.
		/// </summary>
		private bool _isDisposed;

		public PermissionsChangedToSyncManagerMediator(
			ISyncManagerTriggers syncManagerTriggers,
			IPermissionsManager permissionsManager)
		{
			Check.IsNotNull(syncManagerTriggers, nameof(syncManagerTriggers));
			Check.IsNotNull(permissionsManager, nameof(permissionsManager));

			_syncManagerTriggers = syncManagerTriggers;
			_permissionsManager = permissionsManager;

			_permissionsManager.PermissionsChanged += OnPermissionsChanged;
		}

		public void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			_isDisposed = true;

			_permissionsManager.PermissionsChanged -= OnPermissionsChanged;
		}

		private void OnPermissionsChanged(object sender, PermissionsChangedEventArgs e)
		{
			// The event arguments are not read, so every permission change triggers the same
			// refresh.
			_syncManagerTriggers.TriggerRefreshJobs(fromLocalActivity: false);
		}
	}
}
