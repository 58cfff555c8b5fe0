/*
 * Holds the fixed names, identifiers and help link that the drive connector uses for its add-in
 * registration, its offline provider and its special folders.
 */
using System;
using Melvitia.Common.Utilities.Help;
using Melvitia.Connector.Forge.Common.Properties;

// ReSharper disable InconsistentNaming
namespace Melvitia.Connector.ADrive
{
    internal static class Constants
    {
        public const string Publisher = "Example Software, Inc.";

        /// <summary>
        /// The same string appears as the UniqueId qualification on the add-in bootstrap class.
        /// </summary>
        public const string ProviderIdString = "{E964FEB4-53A9-46D0-B2E7-E78E37F1A67F}";

        public const string OfflineProviderIdString = "{E260D543-2AEB-4269-A81D-4678E4554656}";

        /// <summary>
        /// Parsed during static initialization. A malformed string would make the first use of
        /// Constants fail with a TypeInitializationException.
        /// </summary>
        public static readonly Guid ProviderId = new Guid(ProviderIdString);

        public static readonly Guid OfflineProviderId = new Guid(OfflineProviderIdString);

        public const string AboutLinkBase = "https://help.vendor.example/help-drive-about";

        /// <summary>
        /// Resolved to a localized help address once, when the class is first used, and passed to
        /// the connector configuration as its about link.
        /// </summary>
        public static readonly string AboutLink = HelpLinks.GetLocalizedHelpLink(AboutLinkBase);

        public const string DataSourceType = "Autodesk.DataSourceType.Drive";

        internal static class SpecialFolders
        {
            // NOTE: Simple services versions of Drive did not localize these folder names.
            // However, since published records follow the Forge Service folder name convention,
            // we will use localized folder names within the Drive Connector.
            public static readonly string SharedWithMeFolderName = Resources.SharedWithMe;
            public static readonly string MyDataFolderName = Resources.MyData;
        }

        internal static class Information
        {
            public const string AddInName = "Drive Factory";

            public const string Description = "Information about the Drive Data Source Factory";
        }

        internal static class OfflineProvider
        {
            public const string Name = "Drive Offline Provider";

            public const string Description = "Drive Offline Provider";
        }

        /// <summary>
        /// The bootstrap's AddIn attribute reads these values, so they must stay compile-time
        /// constants.
        /// </summary>
        internal static class Provider
        {
            public const string AddInName = "Drive";

            public const string Description = "Data Source Connector for accessing Drive data";
        }
    }
}
