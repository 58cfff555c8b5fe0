using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Server.Core.Service
{
	using Melvitia.Common.Contracts.Interfaces;
	using Melvitia.Core.JobProcessor;
	using Melvitia.Server.Core.PendingTasks;
	using Melvitia.Server.Core.Providers;
	using Melvitia.Server.Core.Service.AutomationService;
	using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
	using Melvitia.Server.WorkspaceMonitor;

	/// <summary>
	/// The Melvitia services interface.
	/// </summary>
	public interface IMelvitiaServices
	{
		/// <summary>
		/// Gets the DesktopConnector service.
		/// </summary>
		IDesktopConnectorService DesktopConnectorService { get; }

		/// <summary>
		/// Interactive interface
		/// </summary>
		Server.Core.IInteractive InteractiveHandler { get; }

		/// <summary>
		/// Gets the pending task manager.
		/// </summary>
		IPendingTasksManager PendingTasksManager { get; }

		/// <summary>
		/// Gets the JobProcessor.
		/// </summary>
		IJobProcessor JobProcessor { get; }

		/// <summary>
		/// Gets the Analytics for telemetry.
		/// </summary>
		IAnalytics Analytics { get; }

		/// <summary>
		/// Gets the CreatableDriveNotifier object that notifies if a drive is creatable.
		/// </summary>
		ICreatableDriveNotifier CreatableDriveNotifier { get; }

		/// <summary>
		/// Gets the workspace location manager.
		/// </summary>
		IWorkspaceLocationManager WorkspaceManager { get; }

		/// <summary>
		/// Gets the WorkspaceMonitor which handles the FileSystemMonitor's IPC server and service.
		/// </summary>
		IWorkspaceMonitor WorkspaceMonitor { get; }
		
		/// <summary>
		/// The AutomationService provides public API access to tray application for automation scenarios (e.g. CreateDrive("Vault"))
		/// </summary>
		IAutomationService AutomationService { get; }

		/// <summary>
		/// Returns whether we are online.
		/// </summary>
		/// <returns>True if online and false otherwise.</returns>
		bool IsOnline();

		/// <summary>
		/// Registers a handler for the ConnectivityStateChanged event.
		/// </summary>
		/// <param name="connectivityStateChanged">The handler for the event.</param>
		void ReceiveConnectivityStateChangedEvents(
			EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged);

		/// <summary>
		/// Unregisters a handler for the ConnectivityStateChanged event.
		/// </summary>
		/// <param name="connectivityStateChanged">The handler for the event.</param>
		void StopReceivingConnectivityStateChangedEvents(
			EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged);
		
		/// <summary>
		/// Registers a handler for the SystemTransitionEvent.
		/// </summary>
		/// <param name="systemTransition">The handler for the event.</param>
		void ReceiveSystemTransitionEvents(EventHandler<SystemTransitionEventArgs> systemTransition);

		/// <summary>
		/// Unregisters a handler for the SystemTransitionEvent.
		/// </summary>
		/// <param name="systemTransition">The handler for the event.</param>
		void StopReceivingSystemTransitionEvents(EventHandler<SystemTransitionEventArgs> systemTransition);

		/// <summary>
		/// Takes the application online asynchronously
		/// </summary>
		/// <returns>Awaitable task</returns>
		Task GoOnlineAsync();

		/// <summary>
		/// Takes the application offline asynchronously
		/// </summary>
		/// <param name="forcedState">Whether the offline state is triggered by a manual command</param>
		/// <param name="reason">Reason for going offline</param>
		/// <returns>Awaitable task</returns>
		Task GoOfflineAsync(bool forcedState, string reason);

		/// <summary>
		/// Gets all dynamic menu items.
		/// </summary>
		/// <returns>List of core tray menu items</returns>
		IEnumerable<CoreTrayMenuItem> GetDynamicMenuItems();

		/// <summary>
		/// Launches the file action list window
		/// </summary>
		/// <param name="parentWindowHandle">The parent window handle</param>
		/// <param name="ifAutoLaunchEnabled">Whether the call is from the auto launch</param>
		void LaunchFileActionListWindow(IntPtr parentWindowHandle, bool ifAutoLaunchEnabled);
 
		/// <summary>
		/// Gets the ID of the current DataSourceProvider set.
		/// </summary>
		/// <returns>the ID of the current DataSourceProvider set</returns>
		string DataSourceProviderSetId();

		/// <summary>
		/// Called when there is logon activity by the single sign-on server.
		/// </summary>
		void OnLoggedIn();

		/// <summary>
		/// Called when there is logout activity by the single sign-on server.
		/// </summary>
		void OnLoggedOut();

		/// <summary>
		/// Refreshes all of the drives.  Typically, this is done after a logout.
		/// </summary>
		/// <param name="manualRefresh">True if the user explicitly refreshed, false otherwise.</param>
		void RefreshDrives(bool manualRefresh);

		/// <summary>
		/// Starts the melvitia job processor and its consumers
		/// </summary>
		/// <param name="jobReporter">Job reporter for retrieving the credentials</param>
		/// <param name="connectorLoader">Connector loader that identifies how to load particular data source connectors</param>
		/// <returns>Task</returns>
		Task StartAsync(IJobReporter jobReporter, IDataSourceConnectorLoader connectorLoader);

		/// <summary>
		/// Stops the melvitia job processor and its consumers
		/// </summary>
		/// <param name="sessionEnding">True if user's session is logging off</param>
		Task StopAsync(bool sessionEnding = false);
		
		/// <summary>
		/// Called when host is starting the Core middle tier and everything is loaded.
		/// </summary>
		void InitializationCompleted();
		
		/// <summary>
		/// Gets a value indicating whether DS has been initialized.
		/// </summary>
		bool IsInitialized { get; }
	}
}
