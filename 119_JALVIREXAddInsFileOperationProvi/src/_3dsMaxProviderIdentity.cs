/*
 * Supplies fixed identity metadata for a 3ds Max file-operation provider through
 * IProviderIdentity, with most members returning literal values.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax
{
    internal sealed class _3dsMaxProviderIdentity : IProviderIdentity
    {
        public string ProviderIdString => "f4b6ef3a-d8d6-4dd1-b086-88edfac68e7f";
        /// <summary>
        /// The Guid is read from Identity.ProviderId each time, not parsed from ProviderIdString by
        /// this class.
        /// </summary>
        public Guid ProviderId => Identity.ProviderId;
        public string DisplayName => "Autodesk 3dsMax® plugin for JALVIREX";
        public string Version => "1.0.2.0";
        public string ReleaseInfo => "";
        public string CopyrightInfo => "";
        public string LicenseInfoSource => "";
        public string Credits => "";
        /// <summary>
        /// Both image properties return null, so callers receive no image bytes.
        /// </summary>
        public byte[] Icon => null;
        public byte[] BrandLogo => null;
        /// <summary>
        /// Empty arrays rather than null let callers enumerate these property lists without a null
        /// check.
        /// </summary>
        public IEnumerable<IProviderProperty> Properties => Array.Empty<IProviderProperty>();
        public IEnumerable<IProviderProperty> FilePropertyProperties => Array.Empty<IProviderProperty>();
        public IEnumerable<IProviderProperty> FileReferenceProperties => Array.Empty<IProviderProperty>();
    }
}
