/*
 * Exposes the provider's identity values as constants taken from
 * Shared.ProviderConstants.SolidWorks. Because they are const, their values are copied into
 * callers at compile time, so any change needs those callers rebuilt.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks
{
    public static class IdentityStatic
    {
        /// <summary>
        /// Guid.Parse accepts the braced form of the ID string; a malformed string would throw when
        /// the class is first used.
        /// </summary>
        public static Guid ProviderId { get; } = Guid.Parse(Shared.ProviderConstants.SolidWorks.ProviderIdString);

        public const string ProviderIdString = Shared.ProviderConstants.SolidWorks.ProviderIdString;

        public const string ProviderName = Shared.ProviderConstants.SolidWorks.ProviderName;

        public const string Version = "1.0.0.0";

        public const string DescriptionProviderCfg = "Configuration for " + DescriptionProvider;

        public const string Publisher = "Contoso, Inc.";

        public const string DescriptionProvider = ProviderName;

        public const string DisplayName = ProviderName;
    }
}
