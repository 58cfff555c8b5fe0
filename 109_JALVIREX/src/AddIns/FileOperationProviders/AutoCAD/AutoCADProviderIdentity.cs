using System;
using System.Collections.Generic;

using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD
{
    internal sealed class AutoCADProviderIdentity : IProviderIdentity
    {
        /// <summary>
        /// The icon array is read from the generated resource class when the instance is created,
        /// and Icon hands back this same field each time.
        /// </summary>
        private readonly byte[] _icon = global::JALVIREX.AddIns.FileOperationProviders.AutoCAD.Resource.file;

        public AutoCADProviderIdentity(Addins.FileServices.AutoCAD.FileReferencesProviderProperties referenceProperties)
        {
            if (referenceProperties == null)
            {
                throw new ArgumentNullException(nameof(referenceProperties));
            }

            // The constructor throws on null, so this get-only property is always set from the
            // argument's Array and stays fixed for the instance's life.
            FileReferenceProperties = referenceProperties.Array;
        }

        public string ProviderIdString => IdentityStatic.ProviderIdString;

        public Guid ProviderId => IdentityStatic.ProviderId;

        public string DisplayName => IdentityStatic.DisplayName;

        public string Version => IdentityStatic.Version;

        public string ReleaseInfo => "";

        public string CopyrightInfo => "";

        public string LicenseInfoSource => "";

        public string Credits => "";

        public byte[] Icon => _icon;

        public byte[] BrandLogo => null;

        public IEnumerable<IProviderProperty> Properties { get; } = Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FilePropertyProperties { get; } = Array.Empty<IProviderProperty>();

        public IEnumerable<IProviderProperty> FileReferenceProperties { get; }
    }
}
