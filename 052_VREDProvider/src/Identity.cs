using System;

namespace VREDProvider
{
    /// <summary>
    /// The purpose of this class is to make it easier to change all the values of
    /// these constants. This is beneficial during rebranding or other development
    /// code phases.
    /// </summary>
    internal static class Identity
    {
        /// <summary> GUID string </summary>
        public const string ProviderIdString = "7fb67551-ed82-4479-ad7c-7dec3aff9e53";
        /// <summary> Version string </summary>
        public const string Version = "1.0.0.0";
        /// <summary> Publishing authority's  name </summary>
        public const string Publisher = "Fabrikam";
        /// <summary> Product's name to be included in the code( namespaces, attributes) </summary>
        public const string ProviderName = "Fabrikam VRED® plugin";
        /// <summary> Display name for human recognition </summary>
        public const string DisplayName = "Fabrikam VRED® plugin for JALVIREX";
        /// <summary> Release so that the appropriate program version can be traced back from outside </summary>
        public const string ReleaseInfo = "VRED 2020.2";
        /// <summary> Copyright </summary>
        public const string CopyrightInfo = "® 2019 Fabrikam, Inc. All rights reserved.";
        /// <summary> License information is empty </summary>
        public const string LicenseInfoSource = "";
        /// <summary> Credits to the effort that was put into making of this product </summary>
        public const string Credits = "No credits so far! ;-)";
        /// <summary> The description about the provider configuration </summary>
        public const string Description_ProviderCfg = "";
        /// <summary> The description about the provider </summary>
        public const string Description_Provider = "";
        /// <summary> The provider identifier as a Version 4 GUID. DO NOT MANUALLY CHANGE THIS VALUE </summary>
        public static readonly Guid ProviderId = new Guid(ProviderIdString);
    }
}
