using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;


namespace JALVIREX.AddIns.FileOperationProviders.Showcase
{
    internal sealed class ShowcaseProviderIdentity : IProviderIdentity
    {
        public string ProviderIdString => IdentityStatic.ProviderIdString;

        public Guid ProviderId => IdentityStatic.ProviderId;

        public string DisplayName => IdentityStatic.DisplayName;

        public string Version => IdentityStatic.Version;

        public string ReleaseInfo => string.Empty;

        public string CopyrightInfo => string.Empty;

        public string LicenseInfoSource => string.Empty;

        public string Credits => string.Empty;

        public byte[]? Icon => _icon;

        public byte[]? BrandLogo => null;

        public IEnumerable<IProviderProperty> Properties => Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FilePropertyProperties => Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FileReferenceProperties => Array.Empty<IProviderProperty>();

        private readonly byte[] _icon;

        public ShowcaseProviderIdentity()
        {
            // A null resource becomes an empty array, so Icon is never null here even though its
            // type allows it. BrandLogo, by contrast, is always null.
            _icon = Resource.file ?? Array.Empty<byte>();
        }
    }
}
