/*
 * Fixed identity values for the provider: its unique id, version, names and descriptive texts.
 */
using System;

namespace OMVProvider
{
    internal static class Identity
    {
        public static readonly Guid ProviderId = new Guid("ef401981-2074-4d42-845d-b88c56017e10");
        /// <summary>
        /// Holds the same GUID as ProviderId as a string, so the two must be changed together.
        /// </summary>
        public const string ProviderIdString = "ef401981-2074-4d42-845d-b88c56017e10";

        public const string Version = "1.0.0.0";
        public const string Publisher = "";

        public const string ProviderName = "OMVProvider";
        public const string DisplayName = "OMVProvider";

        public const string ReleaseInfo = "";
        public const string CopyrightInfo = "";
        public const string LicenseInfoSource = "";
        public const string Credits = "";
        public const string Description_ProviderCfg = "";
        public const string Description_Provider = "";
    }
}
