/*
 * Holds the fixed identity values that VREDProviderIdentity exposes to the host. ProviderIdString
 * and ProviderId carry the same GUID, and the VRED entry in ProviderConstants repeats the id and
 * the name. A change to any of these must be made in all three places.
 */
namespace JALVIREX.AddIns.FileOperationProviders.VRED
{
    using System;

    internal static class Identity
    {
        public const string ProviderIdString = "7fb67551-ed82-4479-ad7c-7dec3aff9e53";
        public const string Version = "1.0.0.0";
        public const string Publisher = "Autodesk";
        public const string ProviderName = "Autodesk VRED® plugin";
        public const string DisplayName = "Autodesk VRED® plugin for JALVIREX";
        public const string ReleaseInfo = "VRED 2020.2";
        public const string CopyrightInfo = "® 2019 Autodesk, Inc. All rights reserved.";
        public const string LicenseInfoSource = "";
        public const string Credits = "No credits so far! ;-)";
        public const string Description_ProviderCfg = "";
        public const string Description_Provider = "";
        public static readonly Guid ProviderId = new Guid("7fb67551-ed82-4479-ad7c-7dec3aff9e53");
    }
}
