/*
 * Holds this provider's fixed identity strings. ProviderId parses ProviderIdString into a Guid
 * once, at type initialization.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.Showcase
{
    public static class IdentityStatic
    {
        /// <summary>
        /// ProviderConstants holds the same ID and name as separate literals, so editing one copy
        /// leaves the other unchanged.
        /// </summary>
        public const string ProviderIdString = "{E0AFF62A-CEB7-4B2E-B710-90AD2CB8BFD4}";
        public const string ProviderName = "Autodesk Showcase® plugin";
        public static Guid ProviderId { get; } = new Guid(IdentityStatic.ProviderIdString);
        public const string Version = "1.0.0.0";
        public const string DescriptionProviderCfg = "Configuration for Autodesk Showcase® plugin";
        public const string Publisher = "Autodesk, Inc.";
        public const string DescriptionProvider = "Autodesk Showcase® plugin for JALVIREX";
        public const string DisplayName = "Autodesk Showcase® plugin for JALVIREX";
    }
}
