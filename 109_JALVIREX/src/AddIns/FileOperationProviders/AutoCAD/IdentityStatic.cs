/*
 * Holds the AutoCAD provider's fixed identity values; the id and name are taken from
 * ProviderConstants.AutoCad and exposed to AutoCADProviderIdentity.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD
{
    public static class IdentityStatic
    {
        /// <summary>
        /// The Guid is parsed once, when the class is first used, from the braced id string, and
        /// that same string stays available as the ProviderIdString constant.
        /// </summary>
        public static Guid ProviderId { get; } = new Guid(Shared.ProviderConstants.AutoCad.ProviderIdString);
        public const string ProviderIdString = Shared.ProviderConstants.AutoCad.ProviderIdString;

        public const string ProviderName = Shared.ProviderConstants.AutoCad.ProviderName;
        public const string Version = "1.0.0.0";

        public const string DescriptionProviderCfg = "Configuration for Contoso AutoCAD® plugin";

        public const string Publisher = "Contoso, Inc.";
        public const string DescriptionProvider = "Contoso AutoCAD® plugin for JALVIREX";
        public const string DisplayName = "Contoso AutoCAD® plugin for JALVIREX";
    }
}
