/*
 * Implements IProviderIdentity by forwarding each text and id property to the constants in
 * Identity, so the two cannot disagree. Icon returns the bytes of Resource.file, BrandLogo is
 * null, and all three property lists are empty arrays obtained through the CollectionsOfProvider
 * alias for System.Array.
 */
namespace JALVIREX.AddIns.FileOperationProviders.VRED
{
    using System;
    using System.Collections.Generic;
    using CollectionsOfProvider = System.Array;

    public sealed class VREDProviderIdentity : JALVIREX.Providers.Contracts.IProviderIdentity
    {
        public string ProviderIdString => Identity.ProviderIdString;
        public Guid ProviderId => Identity.ProviderId;
        public string DisplayName => Identity.DisplayName;
        public string Version => Identity.Version;
        public string ReleaseInfo => Identity.ReleaseInfo;
        public string CopyrightInfo => Identity.CopyrightInfo;
        public string LicenseInfoSource => Identity.LicenseInfoSource;
        public string Credits => Identity.Credits;
        public byte[] Icon => Resource.file;
        /// <summary>
        /// Consumers must handle the absence of a brand logo.
        /// </summary>
        public byte[] BrandLogo => null;
        /// <summary>
        /// These lists are empty rather than null, so callers can enumerate them without a null
        /// check.
        /// </summary>
        public IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> Properties => CollectionsOfProvider.Empty<JALVIREX.AddIns.Contracts.IProviderProperty>();
        public IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> FilePropertyProperties => CollectionsOfProvider.Empty<JALVIREX.AddIns.Contracts.IProviderProperty>();
        public IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> FileReferenceProperties => CollectionsOfProvider.Empty<JALVIREX.AddIns.Contracts.IProviderProperty>();
    }
}
