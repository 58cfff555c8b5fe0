/*
 * Connects a Windows Cloud Files sync root at the configured path and wires change notifications
 * and lock tracking around it. The constructor creates a drive-level folder monitor and a file
 * system watcher whose events start off disabled. Start subscribes the event handlers, starts the
 * notification processor, registers the callback table through ConnectSyncRoot and then starts the
 * folder monitors; Stop undoes these steps. Created and renamed items outside every virtual sync
 * root get their pin state set to excluded. Callback notifications inside a virtual sync root are
 * queued to the processor, whose processing events refresh the lock tracker, and lock changes are
 * forwarded to the dispatcher.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using CloudFileApi.ExtensionMethods;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Windows;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;

namespace CloudFileApi {

	public sealed class Engine : IEngine, IDisposable {

		/// <summary>
		/// Set on the first Dispose call so that later calls return at once.
		/// </summary>
		private bool _disposed;

		private readonly IPlaceholderDependencies _placeholderDependencies;
		private readonly ICloudFilterApiCallbacks _cloudFilterApiCallbacks;
		private readonly IVirtualSyncRoots _virtualSyncRoots;
		private readonly IPlaceholderFactory _placeholderFactory;
		private readonly ILockTracker _lockTracker;
		private readonly ILongPathHelper _longPathHelper;
		private readonly IFolderMonitorController _folderMonitorController;
		private readonly IFileSystemNotificationProcessor _notificationProcessor;
		private readonly IFolderMonitorFactory _folderMonitorFactory;

		private IFileSystemWatcherEx Watcher { get; }

		internal IFileSystemDispatch Dispatcher { get; }
		internal ILogger Logger { get; }
		/// <summary>
		/// Null while disconnected: ConnectSyncRoot throws when it is already set, and
		/// DisconnectSyncRoot does nothing when it is null.
		/// </summary>
		internal CF_CONNECTION_KEY? ConnectionKey { get; private set; }
		internal string SyncRootPath { get; }
		internal IFolderMonitor FolderMonitor { get; }
		internal ICloudFilterApi CloudFilterApi => _placeholderDependencies.CloudFilterApi;
		internal IShellNotifyQueue ShellNotifyQueue => _placeholderDependencies.ShellNotifyQueue;
		internal bool Started { get; private set; }
		/// <summary>
		/// When true, the single FolderMonitor covers the whole sync root; when false, each virtual
		/// sync root's own monitor is started and stopped instead.
		/// </summary>
		internal bool UseDriveLevelFileSystemWatcher { get; }

		/// <summary>
		/// Holds the registration array for as long as the connection exists; DisconnectSyncRoot
		/// clears it only after the disconnect call returns.
		/// </summary>
		private CF_CALLBACK_REGISTRATION[] CallbackTable { get; set; }

		public Engine(IEngineSettings engineSettings, IFileSystemDispatch dispatcher, IFileSystemWatcherExFactory fileSystemWatcherFactory, IPlaceholderDependencies placeholderDependencies,
						ICloudFilterApiCallbacks cloudFilterApiCallbacks, IVirtualSyncRoots virtualSyncRoots, IPlaceholderFactory placeholderFactory, ILockTracker lockTracker,
						IAutomationNotifications automationNotifications, ILogger logger, ILongPathHelper longPathHelper, IFolderMonitorController folderMonitorController,
						IFileSystemNotificationProcessor notificationProcessor, IFolderMonitorFactory folderMonitorFactory) {

			_placeholderDependencies = placeholderDependencies;
			_cloudFilterApiCallbacks = cloudFilterApiCallbacks;
			_virtualSyncRoots = virtualSyncRoots;
			_placeholderFactory = placeholderFactory;
			_lockTracker = lockTracker;
			_longPathHelper = longPathHelper;
			_folderMonitorController = folderMonitorController;
			_folderMonitorFactory = folderMonitorFactory;

			_notificationProcessor = notificationProcessor;

			UseDriveLevelFileSystemWatcher = engineSettings.UseDriveLevelFileSystemWatcher;
			SyncRootPath = engineSettings.SyncRootPath;
			Logger = logger.CreateContextLogger(new List<string> { nameof(CloudFileApi) },
												new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(nameof(SyncRootPath), SyncRootPath) });

			ConnectionKey = null;
			// Unlike the per-root monitors from CreateFolderMonitor, this drive-level monitor also
			// receives the virtual sync roots collection.
			FolderMonitor = _folderMonitorFactory.CreateFolderMonitor(SyncRootPath, this, _virtualSyncRoots);

			Watcher = fileSystemWatcherFactory.Create(SyncRootPath);
			// Only file and directory name changes are reported, across all subdirectories, and
			// raising stays off until SubscribeEvents turns it on.
			Watcher.NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.FileName;
			Watcher.IncludeSubdirectories = true;
			Watcher.EnableRaisingEvents = false;
			Dispatcher = dispatcher;
		}

		/// <summary>
		/// Handles the watcher's Created and Renamed events.
		/// </summary>
		private void Watcher_CheckNotification(object sender, ExtendedFileSystemEventArgs e) {

			if(!_folderMonitorController.Enabled) {
				Logger.Log(LogType.Debug, $"Watcher disabled. Skipping {{eventType}} on {{fullPath}} in {{function}}", e.ChangeType, e.FullPath, MethodBase.GetCurrentMethod().Name);
				return;
			}

			// If the long-path lookup throws FileNotFoundException or CloudFileApiException, the
			// raw event path is used instead; any other exception propagates to the watcher.
			var longPath = "";

			try {
				longPath = _longPathHelper.GetLongPath(e.FullPath);
			} catch(FileNotFoundException) {
				longPath = e.FullPath;
			} catch(CloudFileApiException) { // some provider folders can cause some exceptions to be thrown
				longPath = e.FullPath;
			}

			// Items inside a virtual sync root are left alone, so only items elsewhere under the
			// sync root are marked excluded.
			if(IsInVirtualSyncRoot(longPath)) {
				return;
			}

			_placeholderFactory.TrySetPlaceholderPinStateToExcluded(longPath);
		}

		private void SubscribeEvents() {
			Watcher.EnableRaisingEvents = true;
			Watcher.Created += Watcher_CheckNotification;
			Watcher.Renamed += Watcher_CheckNotification;

			_placeholderFactory.PlaceholderDisposed += OnPlaceholderDisposed;
			_cloudFilterApiCallbacks.FileSystemChanged += NotifyFileSystemChanged;
			_lockTracker.LockStateChanged += LockTracker_LockStateChanged;
			_notificationProcessor.ProcessingNotification += OnProcessingFileSystemNotification;
		}

		private void UnsubscribeEvents() {
			Watcher.EnableRaisingEvents = false;
			Watcher.Created -= Watcher_CheckNotification;
			Watcher.Renamed -= Watcher_CheckNotification;

			_placeholderFactory.PlaceholderDisposed -= OnPlaceholderDisposed;
			_cloudFilterApiCallbacks.FileSystemChanged -= NotifyFileSystemChanged;
			_lockTracker.LockStateChanged -= LockTracker_LockStateChanged;
			_notificationProcessor.ProcessingNotification -= OnProcessingFileSystemNotification;
		}

		private void StartFolderMonitors() {
			if(UseDriveLevelFileSystemWatcher) {
				FolderMonitor.Start();
				return;
			}

			foreach(var virtualSyncRoot in _virtualSyncRoots.SyncRoots) {
				virtualSyncRoot.FolderMonitor.Start();
			}
		}

		private void StopFolderMonitors() {
			if(UseDriveLevelFileSystemWatcher) {
				FolderMonitor.Stop();
				return;
			}

			foreach(var virtualSyncRoot in _virtualSyncRoots.SyncRoots) {
				virtualSyncRoot.FolderMonitor.Stop();
			}
		}

		/// <summary>
		/// For a move from A to B this calls UpdateLocks(A) and then UpdateLocks(B); a delete drops
		/// the locks at its path; any other notification updates the locks at its path.
		/// </summary>
		private void OnProcessingFileSystemNotification(IFileSystemNotification notification) {
			if(!_folderMonitorController.Enabled) {
				Logger.Log(LogType.Debug, $"Watcher disabled. Skipping {{notification}} in {{function}}", notification, MethodBase.GetCurrentMethod().Name);
				return;
			}

			if(notification is IMovedFileSystemNotification movedFileSystemNotification) {
				_lockTracker.UpdateLocks(movedFileSystemNotification.OldPath);
			}

			if(notification is IDeletedFileSystemNotification) {
				_lockTracker.DeleteLocks(notification.Path);
				return;
			}

			_lockTracker.UpdateLocks(notification.Path);
		}

		private void OnPlaceholderDisposed(IPlaceholder.IDisposedEventArgs eventArgs) {
			if(!_folderMonitorController.Enabled) {
				Logger.Log(LogType.Debug, $"Watcher disabled. Skipping {{eventType}} on {{fullPath}} in {{function}}", "Placeholder_Delete", eventArgs.Path, MethodBase.GetCurrentMethod().Name);
				return;
			}

			// only update the locks when the item was converted to a placeholder
			if(!eventArgs.WasConvertedToPlaceholder) {
				return;
			}

			_lockTracker.UpdateLocks(eventArgs.Path);
		}

		/// <inheritdoc />
		public void Start() {
			// A second Start throws. Started becomes true only after the connection and the folder
			// monitors succeed.
			if(Started) {
				throw new InvalidOperationException("Already started!");
			}
			SubscribeEvents();
			_notificationProcessor.Start();
			// If the connection fails, the processor start and the subscriptions are rolled back
			// before rethrowing, so a later Start begins from the same state. The folder monitors
			// have not started yet, so they need no cleanup.
			try {
				ConnectSyncRoot();
			} catch {
				_notificationProcessor.Stop();
				UnsubscribeEvents();
				throw;
			}
			StartFolderMonitors();
			Started = true;
		}

		/// <inheritdoc />
		public void Stop() {
			// Stop does not check Started. DisconnectSyncRoot returns early when no connection key
			// is held, so calling Stop on an engine that was never started still runs its other
			// steps.
			Started = false;

			UnsubscribeEvents();
			StopFolderMonitors();

			_notificationProcessor.Stop();
			// Event sources are detached and the monitors stopped before the processor and
			// callbacks shut down, and the sync root is disconnected last.
			_cloudFilterApiCallbacks.Shutdown();
			DisconnectSyncRoot();
		}

		public void AddVirtualSyncRoot(FileSystemPath path) {
			// Locks on the shared collection so that adds and removals from different threads run
			// one at a time.
			lock(_virtualSyncRoots) {
				var folderMonitor = CreateFolderMonitor(path);
				var virtualSyncRoot = new VirtualSyncRoot(path, folderMonitor);
				_virtualSyncRoots.Add(virtualSyncRoot);

				// In per-root mode the new root's monitor starts right away. In drive-level mode
				// it is left unstarted, because the shared FolderMonitor already watches the whole
				// drive.
				if(!UseDriveLevelFileSystemWatcher) {
					virtualSyncRoot.FolderMonitor.Start();
				}
			}
		}

		private IFolderMonitor CreateFolderMonitor(string path) {
			return _folderMonitorFactory.CreateFolderMonitor(path, this);
		}

		public void RemoveVirtualSyncRoot(FileSystemPath path) {
			lock(_virtualSyncRoots) {
				_virtualSyncRoots.Remove(path);
			}
		}

		private bool IsInVirtualSyncRoot(string fullPath) {
			return _virtualSyncRoots.IsInVirtualSyncRoot(fullPath.ToFileSystemPath());
		}

		internal void NotifyFileSystemChanged(IFileSystemNotification notification) {
			if(!_folderMonitorController.Enabled) {
				Logger.Log(LogType.Debug, $"Watcher disabled. Skipping {{eventType}} on {{fullPath}} in {{function}}", notification.GetType().Name, notification.Path, MethodBase.GetCurrentMethod().Name);
				return;
			}

			//Only queue file system notifications about paths inside our tracked virtual syncroots
			if(IsInVirtualSyncRoot(notification.Path) || notification is IMovedFileSystemNotification indexPath && IsInVirtualSyncRoot(indexPath.OldPath)) {
				_notificationProcessor.EnqueueNotification(notification);
			}
		}
		private void LockTracker_LockStateChanged(object sender, Melvitia.Common.Contracts.Interfaces.LockStateEventArgs e) {
			try {
				Dispatcher.ObjectLocksChanged(e.Path, e.LockingProcesses);
			} catch(Exception ex) when(!ex.IsKnownProgrammingException()) {
				Logger.Log(LogType.Error, null, null, ex, "Exception occurred on locking the file at `{Path}`.", e.Path);
			}
		}

		private void ConnectSyncRoot() {
			if(ConnectionKey != null) {
				throw new InvalidOperationException($"Sync root {SyncRootPath} is already connected.");
			}

			Logger.Log(LogType.Debug, "Connecting sync root: {SyncRootPath}", SyncRootPath);

			// Ten callbacks are written at indexes 0 to 9 and the end marker at index 10, which
			// ends the list for the Cloud Files API. Slots 11 to 13 keep their default values.
			CallbackTable = new CF_CALLBACK_REGISTRATION[14];
			int i = 0;
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_FETCH_PLACEHOLDERS, Callback = _cloudFilterApiCallbacks.OnFetchPlaceholders };
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_CANCEL_FETCH_PLACEHOLDERS, Callback = _cloudFilterApiCallbacks.OnCancelFetchPlaceholders };
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_FETCH_DATA, Callback = _cloudFilterApiCallbacks.OnFetchData };
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_CANCEL_FETCH_DATA, Callback = _cloudFilterApiCallbacks.OnCancelFetchData };

			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NOTIFY_DELETE, Callback = _cloudFilterApiCallbacks.OnNotifyDelete };
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NOTIFY_DELETE_COMPLETION, Callback = _cloudFilterApiCallbacks.OnNotifyDeleteCompletion };

			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NOTIFY_FILE_OPEN_COMPLETION, Callback = _cloudFilterApiCallbacks.OnNotifyFileOpenCompletion };
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NOTIFY_FILE_CLOSE_COMPLETION, Callback = _cloudFilterApiCallbacks.OnNotifyFileCloseCompletion };

			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NOTIFY_RENAME, Callback = _cloudFilterApiCallbacks.OnNotifyRename };
			CallbackTable[i++] = new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NOTIFY_RENAME_COMPLETION, Callback = _cloudFilterApiCallbacks.OnNotifyRenameCompletion };

			CallbackTable[i] = CF_CALLBACK_REGISTRATION.CF_CALLBACK_REGISTRATION_END;

			// The flags ask the platform to include process information and full file paths in the
			// callback info.
			var result = CloudFilterApi.ConnectSyncRoot(SyncRootPath, CallbackTable, IntPtr.Zero, CF_CONNECT_FLAGS.CF_CONNECT_FLAG_REQUIRE_PROCESS_INFO | CF_CONNECT_FLAGS.CF_CONNECT_FLAG_REQUIRE_FULL_FILE_PATH, out var connectionKey);

			// On failure the result's exception becomes the inner exception of a
			// CouldNotConnectToSyncRootCloudFileApiException, and ConnectionKey stays null.
			if(result.Failed) {
				throw new CouldNotConnectToSyncRootCloudFileApiException("Failed to connect the syncroot at " + SyncRootPath, result.GetException());
			}

			ConnectionKey = connectionKey;
		}
		private void DisconnectSyncRoot() {
			if(ConnectionKey == null) {
				return;
			}

			Logger.Log(LogType.Debug, "Disconnecting sync root: {SyncRootPath}", SyncRootPath);

			// The key is cleared only after the disconnect call succeeds. If CfapiThrowIfFailed
			// throws, ConnectionKey and CallbackTable keep their values.
			CloudFilterApi.DisconnectSyncRoot(ConnectionKey.Value).CfapiThrowIfFailed("Failed to disconnect the sync root at " + SyncRootPath);
			ConnectionKey = null;

			CallbackTable = null;
		}

		/// <inheritdoc />
		public void Dispose() {
			if(_disposed) {
				return;
			}

			_disposed = true;

			// A started engine is stopped first, and only then are the drive-level monitor, the
			// virtual sync roots and the watcher disposed.
			if(Started) {
				Stop();
			}

			FolderMonitor.Dispose();

			_virtualSyncRoots.Dispose();

			Watcher.Dispose();
		}
	}
}
