namespace Melvitia.Server.Core.Service.AutomationService
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
	using Melvitia.Server.Core.Utils;

	/// <summary>
	/// WCF contract for DataSourceService.
	/// This contract is independent from the public contract that Core clients connect with.
	/// </summary>
	[ServiceContract(
		Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorAutomationService")]
	public interface IAutomationService
	{
		/// <summary>
		/// Checks if all services are initialized.
		/// </summary>
		/// <returns>True if services are running and initialized.</returns>
		[OperationContract]
		[OperationIndex(0)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		bool IsInitialized();

		/// <summary>
		/// Forces DataSource to go offline.
		/// </summary>
		[OperationContract]
		[OperationIndex(1)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void GoOffline();

		/// <summary>
		/// Forces DataSource to go online.
		/// </summary>
		[OperationContract]
		[OperationIndex(2)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void GoOnline();

		/// <summary>
		/// Shuts down DataSource datasource
		/// </summary>
		void Shutdown();

		/// <summary>
		/// Creates a drive in silent mode using the given properties.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="dataSourceDefinitionId">The id of the datasource.</param>
		/// <param name="driveName">The name of the drive.</param>
		/// <param name="workspaceLocation">The location of the workspace.</param>
		/// <param name="properties">The properties of the drive, such as server, database and project.</param>
		[OperationContract]
		[OperationIndex(3)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void CreateDriveSilently(ExecutionContext executionContext, Guid dataSourceDefinitionId, string driveName, string workspaceLocation, IEnumerable<KeyValueProperty> properties);

		/// <summary>
		/// Clears the Items To Upload list.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		[OperationContract]
		[OperationIndex(4)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void ClearPUL(ExecutionContext executionContext);

		/// <summary>
		/// Interprets the data and acts on it
		/// </summary>
		/// <param name="executionContext">The current execution context</param>
		/// <param name="host">The host (drive name) to act on</param>
		/// <param name="dataObject">The data to interpret</param>
		[OperationContract]
		[OperationIndex(5)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void HandleProtocol(ExecutionContext executionContext, string host, ExternalDataObject dataObject);

		/// <summary>
		/// Configures logging
		/// </summary>
		/// <param name="enableTrayLogging">True if tray logging is desired</param>
		/// <param name="trayLogLevel">Tray log level, e.g. Info or Verbose</param>
		/// <param name="enableFsmLogging">True if fsm logging is desired</param>
		/// <param name="fsmLogLevel">Fsm log level, e.g. Info or Verbose</param>
		[OperationContract]
		[OperationIndex(7)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void ConfigureLogging(bool enableTrayLogging, string trayLogLevel, bool enableFsmLogging, string fsmLogLevel);

		/// <summary>
		/// Renames a data source item from remote
		/// </summary>
		[OperationContract]
		[OperationIndex(8)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		void Rename(ExecutionContext executionContext, ItemId itemToRename, string newName);

		/// <summary>
		/// Uploads the source file to the destination container on the drive.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="container">The container to upload to.</param>
		/// <param name="path">File or folder path, which can be a network share or remote directory</param>
		/// <param name="children">The direct children references of the file being uploaded, if needed. This is used when using the Inventor Project File.</param>
		/// <param name="circularReferencesToUploadedItem">Represents circular references to the item being uploaded. This could be the upload file with references to files that reference it.</param>
		/// <returns>The command result</returns>
		[OperationContract]
		[OperationIndex(9)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		CommandResult Upload(ExecutionContext context, ItemId container, string path, ItemId[] children, ItemId[] circularReferencesToUploadedItem);

		/// <summary>
		/// Gets or creates a folder.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="parentFolder">The parent folder.</param>
		/// <param name="path">The path of the folder.</param>
		/// <returns>The requested folder item</returns>
		[OperationContract]
		[OperationIndex(10)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		Item GetOrCreateFolder(ExecutionContext context, ItemId parentFolder, string path);

		/// <summary>
		/// Gets the CloudReference objects for the specified ItemId.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="file">The ItemId to get the CloudReference for.</param>
		/// <returns>A listing of CloudReference objects, one entry for each workspace the file exists in</returns>
		[OperationContract]
		[OperationIndex(11)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		IEnumerable<CloudReferenceResult> GetCloudReferences(ExecutionContext context, ItemId file);

		/// <summary>
		/// Gets all local references for the specified ItemId only (not all references recursively).
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="file">The ItemId to get the CloudReference for.</param>
		/// <returns>A listing of CloudReference objects, one entry for each workspace the file exists in</returns>
		[OperationContract]
		[OperationIndex(12)]
		[FaultContract(typeof(ProviderFault))]
		[FaultContract(typeof(MelvitiaFault))]
		IEnumerable<LocalReferenceResult> GetLocalReferences(ExecutionContext context, ItemId file);

		/// <summary>
		/// Links the logging of the RemoteFileSystemService component of the given Endpoint to the TrayLogging LogSettings.
		/// Uses the configuration logic of the service.
		/// </summary>
		/// <param name="trayLoggerConfigurationAction">callback to configure the logger. Disable, log level</param>
		void LinkToTrayLogger(Action<bool, string> trayLoggerConfigurationAction);
		
		/// <summary>
		/// Links the logging of the FSM of the given Endpoint to the TrayLogging LogSettings. 
		/// Uses the configuration logic of the service.
		/// </summary>
		/// <param name="fsmLoggerConfigurationAction">callback to configure the logger. Disable, log level</param>
		void LinkToFsmLogger(Action<bool, string> fsmLoggerConfigurationAction);
		
		/// <summary>
		/// Called when the host has completed initialization.
		/// </summary>
		void InitializationCompleted();
	}
}
