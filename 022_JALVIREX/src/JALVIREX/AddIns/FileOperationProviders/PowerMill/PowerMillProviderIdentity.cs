/*
 * Exposes the constants in Identity through IProviderIdentity, with no brand logo, empty property
 * lists and an icon taken from Resource.file.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill
{
    public sealed class PowerMillProviderIdentity : IProviderIdentity
    {
        /// <summary>
        /// Both id members read from Identity, so the string and the Guid stay in step.
        /// </summary>
        public string ProviderIdString => Identity.ProviderIdString;

        public Guid ProviderId => Identity.ProviderId;

        /// <summary>
        /// Provider name, for example Inventor Ipt or MS Office Doc, Xls, Ppt.
        /// </summary>
        public string DisplayName => Identity.DisplayName;

        public string Version => Identity.Version;

        public string ReleaseInfo => Identity.ReleaseInfo;

        public string CopyrightInfo => Identity.CopyrightInfo;

        public string LicenseInfoSource => Identity.LicenseInfoSource;

        public string Credits => Identity.Credits;

        /// <summary>
        /// Optional.
        /// </summary>
        public byte[] BrandLogo => null;

        /// <summary>
        /// These three return empty arrays rather than null, so enumerating them never hits a null.
        /// </summary>
        public IEnumerable<IProviderProperty> Properties => Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FilePropertyProperties => Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FileReferenceProperties => Array.Empty<IProviderProperty>();

        /// <summary>
        /// Read once when the instance is built, unlike the other members, which return their
        /// constants on every access.
        /// </summary>
        public byte[] Icon { get; } = Resource.file;
    }
}
