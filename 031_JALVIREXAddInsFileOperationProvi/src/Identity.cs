/*
 * Constants that fix the provider's identity and release metadata. AliasProviderConfiguration
 * reads ProviderId and Version from here to report UniqueId and Version.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.Alias
{
    internal static class Identity
    {
        public const string ProviderIdString                                    = "53c042f2-2fcf-41bb-abe9-9c720bf7169f";
        /// <summary>
        /// Returned unchanged as AliasProviderConfiguration.Version.
        /// </summary>
        public const string Version                                             = "1.0.0.0";
        public const string Publisher                                           = "";
        public const string ProviderName                                        = "AliasFOP";
        /// <summary>
        /// AliasProviderConfiguration.DisplayName returns its own literal with the same text rather
        /// than this constant, so the two must be changed together.
        /// </summary>
        public const string DisplayName                                         = "AliasFOP";
        public const string ReleaseInfo                                         = "Initial Release";
        public const string CopyrightInfo                                       = "Northwind Labs";
        public const string LicenseInfoSource                                   = "";
        public const string Credits                                             = "";
        public const string Description_ProviderCfg                             = "";
        public const string Description_Provider                                = "";
        /// <summary>
        /// Parsed from ProviderIdString the first time the class is used. A malformed string makes
        /// type initialization throw, and editing the string changes the UniqueId that
        /// AliasProviderConfiguration reports.
        /// </summary>
        public static readonly Guid ProviderId = new Guid(ProviderIdString);
    }
}
