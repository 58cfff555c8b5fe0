/*
 * Provides the shared drive data source factory behind Forge connectors, driven by the
 * IForgeConnectorFactoryConfiguration given to the constructor. The constructor captures the icon,
 * names and logging tag. Initialize sets up single sign-on, routes service-call logging into the
 * core logger and stores the workspace root that CreateA360Drive later combines with the root
 * folder name; before it runs, built drives get no workspace location. GetFixedDrives makes one
 * disposable hub cache per call and builds a single drive whose columns come from the abstract
 * GetAllPropertyDefinitionEnumerables, hiding it when sign-in fails or no hubs are found.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory;
using Melvitia.Connector.Forge.Common.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.DM.Wip.Operations;
using Logger = Autodesk.DM.Wip.Logger;
using Directory = Autodesk.Common.IO.Directory;
using DataType = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataType;

namespace Melvitia.Connector.Forge.Common
{
	public abstract class ForgeDataSourceFactoryBase : DriveDataSourceFactory
	{
		private readonly Icon _DefaultIcon = null;
		private FolderPath _rootWorkspaceLocation = null;
		/// <summary>
		/// Static, so every factory instance in the process reads one ServerSettings object for the
		/// hub cache and logger settings.
		/// </summary>
		private static readonly IServerSettings _serverSettings = new ServerSettings();
		private readonly IForgeConnectorFactoryConfiguration _connectorFactoryConfiguration = null;
		/// <summary>
		/// RequestId name.
		/// </summary>
		private readonly string _requestIdName = null;
		/// <summary>
		/// Directory tag for logging.
		/// </summary>
		private readonly string _loggingTag = null;

		/// <summary>
		/// Derived classes fill the three column lists; CreateA360Drive calls this once for each
		/// drive it builds.
		/// </summary>
		protected abstract void GetAllPropertyDefinitionEnumerables(out IEnumerable<PropertyDefinition> availableProperties, out IEnumerable<PropertyDefinition> defaultActiveProperties, out IEnumerable<PropertyDefinition> tooltipProperties);

		/// <summary>
		/// Runs once per process before the first factory is used. It appends the assembly folder
		/// to the Path of this process only, so libraries placed beside the assembly can be found
		/// by the Path search.
		/// </summary>
		static ForgeDataSourceFactoryBase()
		{
			string currentPathEnvironment = Environment.GetEnvironmentVariable("Path");
			Environment.SetEnvironmentVariable("Path", currentPathEnvironment + ";" + Directory.AssemblyDirectory, EnvironmentVariableTarget.Process);
		}

		protected ForgeDataSourceFactoryBase(IForgeConnectorFactoryConfiguration connectorFactoryConfiguration)
		{
			// A null configuration throws here, because its Icon is read before anything else is
			// stored.
			_DefaultIcon = new Icon(connectorFactoryConfiguration.Icon);
			RootFolderName = connectorFactoryConfiguration.RootFolderName;
			_connectorFactoryConfiguration = connectorFactoryConfiguration;
			_requestIdName = _connectorFactoryConfiguration.RequestIdName;
			// For a drive named Docs the tag becomes Docs-Factory.
			_loggingTag = _connectorFactoryConfiguration.DriveName + "-Factory";

			// Enforce all connectors to use Tls1.2.
			// Otherwise the connector might randomly use Tls < 1.2 which results in unreliable connection issues.
			Util.EnableTls12();
		}

		#region DriveDataSourceFactory Implementation

		public override string RequestIdName
		{
			get { return _requestIdName; }
		}

		public override string LoggingTag
		{
			get { return _loggingTag; }
		}

		public override FactoryInformation GetInformation()
		{
			// A new object is built on each call. Display name and description come from
			// resources, while type, ids and icon come from the configuration, which links the
			// drive to its offline counterpart.
			return new FactoryInformation(Properties.Resources.WIPDMRootDisplayName, Properties.Resources.WIPDMAdapterDescription, _connectorFactoryConfiguration.DataSourceType, _connectorFactoryConfiguration.ProviderId)
			{
				AssociatedOfflineUniqueId = _connectorFactoryConfiguration.OfflineProviderId,
				DefaultIcon = _DefaultIcon,
				Capabilities = new FactoryCapabilities()
				{
					AppearInConnectToMenu = false,
					UseCustomTrayMenus = true,
					SupportsFixedDrives = true,
					UsesSingleSignOn = true
				}
			};
		}

		public override void Initialize(
			ICoreServices coreServices, 
			ProxySettings proxySettings, 
			FolderPath defaultWorkspaceRootDirectory, 
			string coreCulture, 
			ConnectivityState connectivityState)
		{
			base.Initialize(coreServices, proxySettings, defaultWorkspaceRootDirectory, coreCulture, connectivityState);
			// The settings retriever is invoked once per Initialize. This runs after
			// base.Initialize, which receives the core services this line reads.
			CoreServices.SingleSignOnService.Initialize(_connectorFactoryConfiguration.SingleSignOnSettingsRetriever());

			// When there is no core logger, the action stays null and LogServiceCalls is not wired
			// into Logger.Initialize.
			System.Action<string, ServiceNames?, TraceEventType, IDictionary<string, string>> logAction = null;
			if (CoreServices?.Logger != null)
			{
				logAction = LogServiceCalls;
			}
			Logger.Initialize(logAction, _serverSettings.ForceServiceFailures, _serverSettings.FusionDriveEnvironment.ToString());

			_rootWorkspaceLocation = defaultWorkspaceRootDirectory;
		}

		private string RootFolderName
		{
			get;
			set;
		}

		public Guid AssociatedOfflineUniqueId
		{
			get { return _connectorFactoryConfiguration.OfflineProviderId; }
		}

		/// <summary>
		/// Builds a fresh cache on every call; the caller owns and disposes it, as GetFixedDrives
		/// does. Being virtual, it lets derived factories supply another cache.
		/// </summary>
		public virtual IHubCache CreateHubCache(ExecutionContext executionContext)
		{
			return new HubCache(_serverSettings, base.CoreServices.SingleSignOnService, _connectorFactoryConfiguration.HubEditionFilter, _connectorFactoryConfiguration.HubFilter, _connectorFactoryConfiguration.DefaultRequestIdPrefix);
		}

		internal IEnumerable<Drive> GetFixedDrives(ExecutionContext executionContext, IHubCache cache)
		{
			// When app settings hide the drive, the method returns before feature flags are
			// configured or the cache is touched.
			if (AppSettings.HideDrive) return Enumerable.Empty<Drive>();

			// Setup feature flags
			CoreFeatureFlagConfiguration.Instance.SetBasedOnExecutionContext(executionContext);

			Drive drive = CreateA360Drive();

			// Hid drive to work around issue in FY22 PDC.
			IEnumerable<IHubDetails> hubs = cache.GetHubs();
			// The login check runs first; when it fails, hubs.Any() is skipped by short-circuit
			// evaluation. Either way the drive is still returned, only marked hidden.
			if (!Util.IsLoginValidWithRetry(base.CoreServices.SingleSignOnService) || !hubs.Any())
			{
				drive.Hidden = true;
			}

			return new[] { drive };
		}

		public override IEnumerable<Drive> GetFixedDrives(ExecutionContext executionContext)
		{
			// The cache is disposed as soon as this returns. That works because the inner method
			// returns a finished array, not a lazy sequence.
			using (IHubCache cache = CreateHubCache(executionContext))
			{
				return GetFixedDrives(executionContext, cache);
			}
		}

		public override Drive CreateUserDrive(ExecutionContext executionContext)
		{
			// Only fixed drives are provided, which matches SupportsFixedDrives in GetInformation.
			throw new NotSupportedException();
		}

		public override IEnumerable<TrayMenuItem> GetCustomTrayMenus()
		{
			return Enumerable.Empty<TrayMenuItem>();
		}

		public override void ExecuteCustomTrayMenu(ExecutionContext executionContext, string commandId)
		{
		}

		#endregion DriveDataSourceFactory Implementation

		/// <summary>
		/// Connector log utility function.
		/// </summary>
		private void LogServiceCalls(string operation, ServiceNames? serviceName, TraceEventType eventType, IDictionary<string, string> propertyBag)
		{
			// A null bag is replaced by an empty one so the copy below needs no null check.
			if (propertyBag == null)
			{
				propertyBag = new Dictionary<string, string>();
			}
			KeyValuePair<string, string>[] properties = propertyBag.Select(p => new KeyValuePair<string, string>(p.Key, p.Value)).ToArray();
			// Each call is logged at Debug level and tagged with the service name, which is empty
			// text when serviceName has no value. A null operation becomes an empty message.
			CoreServices?.Logger?.Log(LogType.Debug, new[] { serviceName.ToString() }, properties, operation ?? "");
		}

		#region PropertyDefinitions

		protected static PropertyDefinition CreateTitleProperty()
		{
			return new PropertyDefinition("System.Title", DataType.String);
		}

		protected static PropertyDefinition CreateVersionProperty()
		{
			return new PropertyDefinition("DesktopConnector.Core.VersionNumber", DataType.Long);
		}

		protected static PropertyDefinition CreateCreatedByProperty()
		{
			return new PropertyDefinition("System.Author", DataType.String);
		}

		protected static PropertyDefinition CreateFileSizeProperty()
		{
			// Unlike the other definitions, this one uses the five-argument constructor, with the
			// format string "{0:FS}" and separate Long and String data types.
			return new PropertyDefinition("System.Size", "{0:FS}", DataType.Long, DataType.String, Enumerable.Empty<string>());
		}

		protected static PropertyDefinition CreateLastModifiedDateProperty()
		{
			return new PropertyDefinition("System.DateModified", DataType.DateTime);
		}

		protected static PropertyDefinition CreateLocalStateIdProperty()
		{
			return new PropertyDefinition("DesktopConnector.Core.LocalState", DataType.String) { IsVisible = false };
		}

		/// <summary>
		/// Gets the property definition that represents the RDM Object Type (e.g. assembly, file, etc.)
		/// </summary>
		/// <returns>The property definition that represents the RDM Object Type (e.g. assembly, file, etc.)</returns>
		protected static PropertyDefinition CreateObjectTypeProperty()
		{
			return new PropertyDefinition("SourceObjectType", DataType.String) { IsVisible = false };
		}

		/// <summary>
		/// Gets the property definition that represents the RDM object ID.
		/// </summary>
		/// <returns>The property definition that represents the RDM object ID.</returns>
		protected static PropertyDefinition CreateObjectIdProperty()
		{
			return new PropertyDefinition("SourceObjectId", DataType.String) { IsVisible = false };
		}

		/// <summary>
		/// Gets the property definition that represents the RDM object version ID.
		/// </summary>
		/// <returns>The property definition that represents the RDM object version ID.</returns>
		protected static PropertyDefinition CreateObjectVersionIdProperty()
		{
			return new PropertyDefinition("SourceObjectVersionId", DataType.String) { IsVisible = false };
		}

		#endregion PropertyDefinitions

		#region Implementation of Internal Items

		private Drive CreateA360Drive()
		{
			IEnumerable<PropertyDefinition> availableProperties, defaultActiveProperties, toolTipsProperties;

			GetAllPropertyDefinitionEnumerables(out availableProperties, out defaultActiveProperties, out toolTipsProperties);

			// The drive starts visible, and GetFixedDrives may hide it afterwards. The tooltip
			// list is passed for two constructor parameters.
			Drive drive = new Drive(_connectorFactoryConfiguration.DriveName, null, availableProperties, defaultActiveProperties, toolTipsProperties, toolTipsProperties, null, null, null, false, null, string.Empty)
			{
				Hidden = false
			};
			if (!string.IsNullOrEmpty(_rootWorkspaceLocation?.Value))
			{
				// For a workspace root C:\Work and root folder Forge, the drive location becomes
				// C:\Work\Forge.
				drive.WorkspaceLocation = new FolderPath(System.IO.Path.Combine(_rootWorkspaceLocation.Value, RootFolderName));
			}

			return drive;
		}

		#endregion Implementation of Internal Items
	}
}
