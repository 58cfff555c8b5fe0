/*
 * Holds the provider's identity values as compile-time constants, which OMVProviderIdentity
 * exposes; most descriptive strings are empty.
 */
namespace JALVIREX.AddIns.FileOperationProviders.OMV
{
    /// <summary>
    /// Generated class. Contains all identity information for the provider.
    /// </summary>
    internal static class Identity
    {
        public const string ProviderIdString = "ef401981-2074-4d42-845d-b88c56017e10";
        public const string Version = "1.0.0.0";
        public const string Publisher = @"";
        public const string ProviderName = @"OMVProvider";
        public const string DisplayName = @"OMVProvider";
        public const string ReleaseInfo = @"";
        public const string CopyrightInfo = @"";
        public const string LicenseInfoSource = @"";
        public const string Credits = @"";
        public const string Description_ProviderCfg = @"";
        public const string Description_Provider = @"";
        /// <summary>
        /// Built from ProviderIdString when the class is first used, so the Guid and the string
        /// stay in step; a malformed string would fail during type initialization.
        /// </summary>
        public static readonly System.Guid ProviderId = new System.Guid(ProviderIdString);
    }
}
