/*
 * Exposes the values from Identity through IProviderIdentity, copying each into a get-only
 * property when an instance is created. Identity's Publisher, ProviderName and description
 * constants are not exposed here.
 */
using System;
using System.Collections.Generic;
using JALVIREX.Providers.Contracts;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts;

#nullable disable

namespace JALVIREX.AddIns.FileOperationProviders.OMV
{
    /// <summary>
    /// Generated class. Contains the identity information for the provider.
    /// </summary>
    public sealed class OMVProviderIdentity : IProviderIdentity
    {
        public string ProviderIdString { get; } = Identity.ProviderIdString;
        public Guid ProviderId { get; } = Identity.ProviderId;

        public string DisplayName { get; } = Identity.DisplayName;
        public string Version { get; } = Identity.Version;

        public string ReleaseInfo { get; } = Identity.ReleaseInfo;
        public string CopyrightInfo { get; } = Identity.CopyrightInfo;
        public string LicenseInfoSource { get; } = Identity.LicenseInfoSource;
        public string Credits { get; } = Identity.Credits;

        /// <summary>
        /// The icon bytes come from Resource.file.
        /// </summary>
        public Byte[] Icon { get; } = Resource.file;
        /// <summary>
        /// No brand logo is supplied, so this property is null.
        /// </summary>
        public Byte[] BrandLogo { get; } = null;

        /// <summary>
        /// This list and the two below are empty arrays, not null, so enumerating them yields
        /// nothing.
        /// </summary>
        public IEnumerable<IProviderProperty> Properties { get; } = new IProviderProperty[]
        {
        };

        public IEnumerable<IProviderProperty> FilePropertyProperties { get; } = new IProviderProperty[]
        {
        };

        public IEnumerable<IProviderProperty> FileReferenceProperties { get; } = new IProviderProperty[]
        {
        };
    }
}
