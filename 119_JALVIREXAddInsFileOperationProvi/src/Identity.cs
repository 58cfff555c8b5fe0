/*
 * Compile-time identity constants for the provider. _3dsMaxProviderConfiguration reads ProviderId
 * and Version, and FilePropertyProvider reads ProviderIdString.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax
{
    internal static class Identity
    {
        public const string ProviderIdString = "f4b6ef3a-d8d6-4dd1-b086-88edfac68e7f";

        /// <summary>
        /// Parsed once during static initialization, so this Guid and the const string always
        /// describe the same id.
        /// </summary>
        internal static readonly Guid ProviderId = Guid.Parse(ProviderIdString);

        public const string Version = "1.0.2.0";

        public const string Publisher = "Autodesk";

        public const string ProviderName = "Autodesk 3dsMax® plugin";

        public const string DisplayName = "Autodesk 3dsMax® plugin for JALVIREX";

        public const string ReleaseInfo = "";

        public const string CopyrightInfo = "";

        public const string LicenseInfoSource = "";

        public const string Credits = "";

        public const string Description_ProviderCfg = "";

        public const string Description_Provider = "";
    }
}
