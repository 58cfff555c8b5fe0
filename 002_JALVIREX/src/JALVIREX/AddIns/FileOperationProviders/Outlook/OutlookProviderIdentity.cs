/*
 * Holds this provider's identity metadata. IdentityStatic keeps compile-time constants, Identity
 * takes the display name and id from the shared ProviderConstants, and OutlookProviderIdentity
 * exposes both through IProviderIdentity, taking some members from each class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.Outlook
{
    public static class IdentityStatic
    {
        /// <summary>
        /// This string is parsed into ProviderId below, while Identity parses the matching shared
        /// constant; OutlookProviderIdentity takes its string from here and its Guid from Identity,
        /// so both texts must denote the same GUID.
        /// </summary>
        public const string ProviderIdString = "{F42E5827-21E1-4B3E-9B37-84E555F8740C}";
        public static readonly Guid ProviderId = new Guid(ProviderIdString);

        public const string Version = "1.0.0.0";
        public const string Publisher = "Autodesk, Inc.";

        public const string ProviderName = Identity.DisplayName;
        public const string DisplayName = Identity.DisplayName;
        /// <summary>
        /// These can be const only because Identity.DisplayName is const, which lets this
        /// concatenation be worked out at compile time.
        /// </summary>
        public const string DescriptionProviderCfg = "Configuration for " + Identity.DisplayName;
        public const string DescriptionProvider = Identity.DisplayName;
        public const string ReleaseInfo = "Compatible with 2016 and below";
        public const string CopyrightInfo = "Copyright 2021 Autodesk, Inc";
        public const string LicenseInfoSource = "";
        public const string Credits = "credits.htm";
    }

    internal static class Identity
    {
        public const string DisplayName = JALVIREX.Shared.ProviderConstants.Outlook.ProviderName;

        public static readonly Guid ProviderId
            = new Guid(JALVIREX.Shared.ProviderConstants.Outlook.ProviderIdString);
    }

    public sealed class OutlookProviderIdentity : IProviderIdentity
    {
        public string ProviderIdString => IdentityStatic.ProviderIdString;
        public Guid ProviderId => Identity.ProviderId;
        public string DisplayName => Identity.DisplayName;
        public string Version => IdentityStatic.Version;
        public string ReleaseInfo => IdentityStatic.ReleaseInfo;
        public string CopyrightInfo => IdentityStatic.CopyrightInfo;

        /// <summary>
        /// Path of license source folder
        /// null, or "" if license file found in sub-folder
        /// </summary>
        public string LicenseInfoSource => IdentityStatic.LicenseInfoSource;

        /// <summary>
        /// Recomputed on every get as the path of the credits file in the folder of the assembly
        /// that holds this code.
        /// </summary>
        public string Credits => Path.Combine(PathExtension.GetAssemblyDirectory(Assembly.GetExecutingAssembly()), IdentityStatic.Credits);
        public byte[] BrandLogo => null;

        /// <summary>
        /// Read once when the instance is built, whereas the expression-bodied members are
        /// evaluated on every get.
        /// </summary>
        public byte[] Icon { get; } = Resource.file;
        /// <summary>
        /// Each of these three members returns an empty sequence, so the provider declares no
        /// properties of its own.
        /// </summary>
        public IEnumerable<IProviderProperty> Properties => Array.Empty<IProviderProperty>();
        public IEnumerable<IProviderProperty> FilePropertyProperties => Array.Empty<IProviderProperty>();
        public IEnumerable<IProviderProperty> FileReferenceProperties => Array.Empty<IProviderProperty>();
    }
}
