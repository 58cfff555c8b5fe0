/*
 * Gathers the provider's constant identity values, which Provider and ProviderConfig read for
 * their AddIn attributes and overrides. ProviderId parses ProviderIdString, so that string must
 * stay a valid GUID, or the type initializer throws.
 */
using System;

namespace PowerMillProvider
{

    internal static class Identity
    {
        public const String ProviderIdString = "51c7e518-a54f-41ba-b86f-57c06ab68052";
        public static readonly Guid ProviderId = new Guid(ProviderIdString);

        public const String Version = "1.0.0.0";
        public const String Publisher = "";

        public const String ProviderName = "PowerMillProvider";
        public const String DisplayName = "PowerMillProvider";

        public const String ReleaseInfo = "";
        public const String CopyrightInfo = "";
        public const String LicenseInfoSource = "";
        public const String Credits = "";
        public const String Description_ProviderCfg = "";
        public const String Description_Provider = "";
    }

}
