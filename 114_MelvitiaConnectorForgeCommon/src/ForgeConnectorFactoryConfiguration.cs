using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using System;
using System.Collections.Generic;

namespace Melvitia.Connector.Forge.Common
{
	/// <summary>
	/// The factory needs to do a lot of stuff based on what Forge Connectors it is starting.
	/// This object controls what is customized so that existing code can be used without modification
	/// with different parts of Forge.
	/// </summary>
	public class ForgeConnectorFactoryConfiguration : IForgeConnectorFactoryConfiguration
	{
		/// <summary>
		/// Name of the drive that all Forge content is being shown under.
		/// </summary>
		public string DriveName { get; }

		/// <summary>
		/// Name of the root folder in the drive that all Forge content is being shown in.
		/// </summary>
		public string RootFolderName { get; }

		/// <summary>
		/// Type name of the data source.
		/// Must be the exact same type as <seealso cref="OfflineProviderId"/> minus "-Offline".
		/// Ex: "WIPDM" and "WIPDM-Offline"
		/// </summary>
		public string DataSourceType { get; }

		/// <summary>
		/// Unique ID of the Drive (WIPDM, A360, PLM360)
		/// </summary>
		public Guid ProviderId { get; }

		/// <summary>
		/// Unique ID of the Offline Version of the Drive (WIPDM, A360, PLM360)
		/// In DriveData, implement <see cref="IOfflineProviderIdMapping"/> define the mapping.
		/// </summary>
		public Guid OfflineProviderId { get; }

		/// <summary>
		/// Category used in logging to identify specific processes.
		/// Ex: PLM360 Search can be given the category "PLM360Search" so that they are easy
		/// to find and watch for on the logs.
		/// </summary>
		public string LoggingCategory { get; }

		/// <summary>
		/// Icon bytes that are used as the default icon. Other Providers may override this and provide their own icons.
		/// To get the bytes for a icon file at compile time, it must be added to the Resources project and at the top,
		/// public static byte[] [Variable name] = new byte[] {[bytes]}; will be created.
		/// That variable should be used here.
		/// </summary>
		public byte[] Icon { get; }

		/// <summary>
		/// Prefix for logging some categories of messages by default.
		/// All "unique" hubs get their own, but the non-unique hubs are shared and use this common one.
		/// </summary>
		public string DefaultRequestIdPrefix { get; }

		/// <summary>
		/// Request Id name that uniquely idnetifies this factory for logging purposes.
		/// </summary>
		public string RequestIdName { get; }

		/// <summary>
		/// Edition to filter the Hub List by (ex. Pro, Standard).
		/// </summary>
		public HubEditions HubEditionFilter { get; }

		/// <summary>
		/// Filter function that is applied to the Hub List.
		/// </summary>
		public Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> HubFilter { get; }

		/// <summary>
		/// Function used to construct the SingleSignOnSettings for each distinct Forge Authentication Provider.
		/// </summary>
		/// <remarks>
		/// PLM360 {Service = "WIPDM", IntegrationKeyType = IntegrationKeyType.Pkce, IntegrationKey = _serverSettings.VaultingClientId2Unity}
		/// </remarks>
		public Func<SingleSignOnInitializationSettings> SingleSignOnSettingsRetriever { get; }

		/// <summary>
		/// Create a Connector Factory Configuration.
		/// </summary>
		/// <param name="driveName">Name of the drive that all Forge content is being shown under.</param>
		/// <param name="rootFolderName">Name of the root folder in the drive that all Forge content is being shown in.</param>
		/// <param name="dataSourceType">
		/// Type name of the data source.
		/// Must be the exact same type as <paramref name="offlineProviderId"/> minus "-Offline".
		/// Ex: "WIPDM" and "WIPDM-Offline"
		/// </param>
		/// <param name="providerId">
		/// Unique ID of the Drive (WIPDM, A360, PLM360)
		/// </param>
		/// <param name="offlineProviderId">
		/// Unique ID of the Offline Version of the Drive (WIPDM, A360, PLM360)
		/// In DriveData, implement <see cref="IOfflineProviderIdMapping"/> define the mapping.
		/// </param>
		/// <param name="loggingCategory">
		/// Category used in logging to identify specific processes.
		/// Ex: PLM360 Search can be given the category "PLM360Search" so that they are easy
		/// to find and watch for on the logs.
		/// </param>
		/// <param name="icon">
		/// Icon bytes that are used as the default icon. Other Providers may override this and provide their own icons.
		/// To get the bytes for a icon file at compile time, it must be added to the Resources project and at the top,
		/// public static byte[] [Variable name] = new byte[] {[bytes]}; will be created.
		/// That variable should be used here.
		/// </param>
		/// <param name="defaultRequestIdPrefix">
		/// Prefix for logging some categories of messages by default.
		/// All "unique" instantiated Hub Datasource Operation Modes (used when Hub is TenancyModel.UniquePerInstantiation) get their own 
		/// request Ids, but the non-unique hubs are shared and use this common one.
		/// </param>
		/// <param name="requestIdName">Request Id name that uniquely identifies this factory for logging purposes.</param>
		/// <param name="hubEditionFilter">
		/// Edition to filter the Hub List by (ex. Pro, Standard).
		/// </param>
		/// <param name="hubFilter">
		/// Filter function that is applied to the Hub List.
		/// </param>
		/// <param name="singleSignOnSettingsRetriever">
		/// Function used to construct the SingleSignOnSettings for each distinct Forge Authentication Provider.
		/// </param>
		public ForgeConnectorFactoryConfiguration(string driveName, string rootFolderName, string dataSourceType,
			Guid providerId, Guid offlineProviderId, string loggingCategory, byte[] icon,
			string defaultRequestIdPrefix, string requestIdName, HubEditions hubEditionFilter,
			Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> hubFilter,
			Func<SingleSignOnInitializationSettings> singleSignOnSettingsRetriever)
		{
			// Nothing is checked here; every value, including null delegates or a null icon, is
			// stored exactly as passed.
			DriveName = driveName;
			RootFolderName = rootFolderName;
			DataSourceType = dataSourceType;
			ProviderId = providerId;
			OfflineProviderId = offlineProviderId;
			LoggingCategory = loggingCategory;
			// The array reference is kept rather than copied, so changes to the caller's array
			// show through this property.
			Icon = icon;
			DefaultRequestIdPrefix = defaultRequestIdPrefix;
			RequestIdName = requestIdName;
			HubEditionFilter = hubEditionFilter;
			// Stored unchanged and handed with HubEditionFilter and DefaultRequestIdPrefix to each
			// HubCache the factory creates.
			HubFilter = hubFilter;
			// Called once per Initialize of the factory, whose result initializes the single
			// sign-on service, so it must not return null.
			SingleSignOnSettingsRetriever = singleSignOnSettingsRetriever;
		}
	}
}
