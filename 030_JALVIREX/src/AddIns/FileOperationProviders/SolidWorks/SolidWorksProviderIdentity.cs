/*
 * Supplies the add-in's IProviderIdentity. ID, name and version come from IdentityStatic and the
 * icon from an embedded resource. Every other descriptive value is an empty string, null or an
 * empty list.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks
{
    sealed internal class SolidWorksProviderIdentity : IProviderIdentity
    {
        /// <summary>
        /// Read once per instance when it is created. Since the identity is registered as a
        /// singleton, a container reads it once.
        /// </summary>
        private readonly byte[] _icon = Resource.file;

        public SolidWorksProviderIdentity()
        {

        }

        public string ProviderIdString => IdentityStatic.ProviderIdString;

        public System.Guid ProviderId => IdentityStatic.ProviderId;

        public string DisplayName => IdentityStatic.DisplayName;

        public string Version => IdentityStatic.Version;

        public string ReleaseInfo => "";

        public string CopyrightInfo => "";

        public string LicenseInfoSource => "";

        public string Credits => "";

        public byte[] Icon => _icon;

        public byte[] BrandLogo => null;

        public IEnumerable<IProviderProperty> Properties => System.Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FilePropertyProperties => System.Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FileReferenceProperties => System.Array.Empty<IProviderProperty>();
    }
}
