/*
 * Describes the provider to the framework through its display name, logo, unique id and version,
 * with the id and version taken from Identity. One static ProviderConfiguration is shared with
 * FilePropertyServiceConfig and FileReferenceServiceConfig, which read their service settings from
 * it. Each read of the two service-configuration properties builds a new config object.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.FileOperationProviders.Alias.FileReference;
using JALVIREX.AddIns.FileOperationProviders.Alias.FileProperty;
using System;
using System.Runtime.CompilerServices;
using _Resource = JALVIREX.AddIns.FileOperationProviders.Alias.Resource;
using Autodesk.Common.Windows.Extensions;

namespace JALVIREX.AddIns.FileOperationProviders.Alias
{
    public class AliasProviderConfiguration : ProviderConfigurationBase
    {
        public override string DisplayName
        {
            get { return "AliasFOP"; }
        }

        /// <summary>
        /// Set once by the static constructor. It stays null if reading the embedded resource
        /// throws, because the catch swallows the exception.
        /// </summary>
        private static readonly Byte[] brandLogo;

        /// <summary>
        /// Static, so every configuration object in the AppDomain returns this same instance, and
        /// both service configs read their settings from it.
        /// </summary>
        internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

        static AliasProviderConfiguration()
        {
            try
            {
                brandLogo = _Resource.file.ToByteArray();
            }
            catch
            {
            }
        }

        public override Byte[] BrandLogo
        {
            get { return brandLogo; }
        }

        public override Guid UniqueId
        {
            get { return Identity.ProviderId; }
        }

        public override string Version
        {
            get { return Identity.Version; }
        }

        protected override ProviderConfiguration GetProviderConfiguration()
        {
            return Configuration;
        }
        public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => new FileReferenceServiceConfig();

        public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => new FilePropertyServiceConfig();


    }
}
