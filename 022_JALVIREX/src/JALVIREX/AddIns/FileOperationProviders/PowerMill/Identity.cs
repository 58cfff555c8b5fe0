/*
 * Holds the PowerMill provider's fixed identity values as constants. ProviderId is parsed once
 * from ProviderIdString when the class is first used, and the id string equals
 * ProviderConstants.PowerMill.ProviderIdString.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill
{
    internal static class Identity
    {
        public const string ProviderIdString = "51c7e518-a54f-41ba-b86f-57c06ab68052";
        public const string Version = "1.0.0.0";
        public const string Publisher = "";
        public const string ProviderName = "PowerMillProvider";
        public const string DisplayName = "PowerMillProvider";
        public const string ReleaseInfo = "";
        public const string CopyrightInfo = "";
        public const string LicenseInfoSource = "";
        public const string Credits = "";
        public const string Description_ProviderCfg = "";
        public const string Description_Provider = "";

        /// <summary>
        /// A malformed id string would make new Guid throw here and fail the class's
        /// initialization.
        /// </summary>
        public static readonly Guid ProviderId = new Guid(ProviderIdString);
    }
}
