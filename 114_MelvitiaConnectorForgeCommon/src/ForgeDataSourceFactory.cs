/*
 * Supplies the concrete column set for the Forge drive. The base factory calls
 * GetAllPropertyDefinitionEnumerables while building the drive, and this class answers with eleven
 * property definitions split into what can be shown, what is shown by default and what appears in
 * tooltips. Configuration, sign-in and drive creation are all inherited.
 */
using Autodesk.DM.Wip.Operations;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory;
using Melvitia.Connector.Forge.Common.Settings;
using System.Collections.Generic;
using Logger = Autodesk.DM.Wip.Logger;

namespace Melvitia.Connector.Forge.Common
{
	public sealed class ForgeDataSourceFactory : ForgeDataSourceFactoryBase
	{
		public ForgeDataSourceFactory(IForgeConnectorFactoryConfiguration connectorFactoryConfiguration)
			: base(connectorFactoryConfiguration)
		{
		}

		/// <summary>
		/// The three out arrays share the same definition instances, so an entry in the default or
		/// tooltip list is the very object listed as available. Every entry of the two smaller
		/// lists also appears in the available list.
		/// </summary>
		protected override void GetAllPropertyDefinitionEnumerables(out IEnumerable<PropertyDefinition> availableProperties, out IEnumerable<PropertyDefinition> defaultActiveProperties, out IEnumerable<PropertyDefinition> tooltipProperties)
		{
			PropertyDefinition fileNamePropertyDefinition = CreateTitleProperty();
			PropertyDefinition versionPropertyDefinition = CreateVersionProperty();
			PropertyDefinition createdByPropertyDefinition = CreateCreatedByProperty();
			PropertyDefinition fileSizeInKbPropertyDefinition = CreateFileSizeProperty();
			PropertyDefinition dateModifiedPropertyDefinition = CreateLastModifiedDateProperty();
			PropertyDefinition objectTypePropertyDefinition = CreateObjectTypeProperty();
			PropertyDefinition objectIdPropertyDefinition = CreateObjectIdProperty();
			PropertyDefinition objectVersionIdPropertyDefinition = CreateObjectVersionIdProperty();
			PropertyDefinition localStateIdPropertyDefinition = CreateLocalStateIdProperty();
			// The status icon and local state enum come from the shared CommonPropertyDefinitions
			// rather than being created here like the other nine.
			PropertyDefinition statusIconPropertyDefinition = CommonPropertyDefinitions.StatusIcons;
			PropertyDefinition localStateEnumPropertyDefinition = CommonPropertyDefinitions.LocalStateIconEnum;

			// Map the LocalStateIconEnum property to the status icons property
			statusIconPropertyDefinition.DerivedPropertyIds = new[] { localStateEnumPropertyDefinition.Id };

			availableProperties = new[]
			{
				localStateIdPropertyDefinition,
				statusIconPropertyDefinition,
				fileNamePropertyDefinition,
				versionPropertyDefinition,
				createdByPropertyDefinition,
				fileSizeInKbPropertyDefinition,
				dateModifiedPropertyDefinition,
				objectTypePropertyDefinition,
				objectIdPropertyDefinition,
				objectVersionIdPropertyDefinition,
				localStateEnumPropertyDefinition
			};
			defaultActiveProperties = new[]
			{
				statusIconPropertyDefinition,
				createdByPropertyDefinition,
				fileSizeInKbPropertyDefinition
			};
			// Tooltips show the local state enum itself instead of the status icon column it
			// feeds.
			tooltipProperties = new[]
			{
				localStateEnumPropertyDefinition,
				createdByPropertyDefinition,
				fileSizeInKbPropertyDefinition
			};
		}
	}
}
