/*
 * Declares the fixed configuration a connector factory reads. It covers names, provider ids, icon
 * bytes, a logging category, a request id prefix, a delegate that filters hub lists, a hub-edition
 * filter, and a delegate that supplies sign-on settings.
 */
using System;
using System.Collections.Generic;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;

namespace Melvitia.Connector.Forge.Common
{
    public interface IForgeConnectorFactoryConfiguration
    {
        string DataSourceType { get; }
        string DefaultRequestIdPrefix { get; }
        string DriveName { get; }
        Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> HubFilter { get; }
        byte[] Icon { get; }
        HubEditions HubEditionFilter { get; }
        string LoggingCategory { get; }
        Guid OfflineProviderId { get; }
        Guid ProviderId { get; }
        string RequestIdName { get; }
        string RootFolderName { get; }
        Func<SingleSignOnInitializationSettings> SingleSignOnSettingsRetriever { get; }
    }

    /// <summary>
    /// Each edition occupies its own bit, so values combine with "|". For example, Team | Drive is
    /// 0x05, and None is 0, the value with no edition bit set.
    /// </summary>
    [Flags]
    public enum HubEditions
    {
        None = 0x00,
        Team = 0x01,
        Personal = 0x02,
        Drive = 0x04,
    }
}
