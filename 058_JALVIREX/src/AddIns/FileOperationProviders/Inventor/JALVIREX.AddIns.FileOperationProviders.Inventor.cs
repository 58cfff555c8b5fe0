/*
 * Registers this provider's identity, configuration-based app settings, file reference and file
 * property providers and their services in a dependency-injection container, and defines the fixed
 * identity values the provider reports. AddInventorProvider runs the common step first because it
 * performs the one-time culture setup and returns the app settings that the file-operation step
 * needs for native library resolution; configuration registration comes last. IdentityStatic draws
 * its ID and name from the shared constants, so the ID string and the parsed GUID stay in step.
 */
using Autodesk.Common.Globalize;
using Autodesk.Common.Logging;

using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileOperationProviders.Inventor.FileProperty;
using JALVIREX.AddIns.FileOperationProviders.Inventor.FileReference;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.Shared;

using Microsoft.Extensions.DependencyInjection;

using System;
using System.Reflection;
using System.Resources;

// Turn off code analysis warnings that are deemed to be quite trivial and redundant.
#pragma warning disable SA1011
#pragma warning disable SA1001
#pragma warning disable SA1309
#pragma warning disable SA1307
#pragma warning disable MUST2003
#pragma warning disable SA1600

namespace JALVIREX.AddIns.FileOperationProviders.Inventor
{
    internal static class InventorFileOperationProviderStaticInitialization
    {
        /// <summary>
        /// Called from AddInventorProviderCommon during registration, so it runs eagerly and not
        /// when a service is first resolved.
        /// </summary>
        public static void Initialize()
        {
            AssemblyCultureSingleton.Initialize();
        }

        /// <summary>
        /// Declared empty; all behaviour comes from the generic base, closed over this nested type.
        /// </summary>
        private sealed class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }
    }

    public static class IdentityStatic
    {
        public const string ProviderIdString = ProviderConstants.Inventor.ProviderIdString;

        public const string ProviderName = ProviderConstants.Inventor.ProviderName;

        /// <summary>
        /// A fixed literal, not read from the assembly's version attributes.
        /// </summary>
        public const string Version = "1.0.0.0";

        public const string DescriptionProviderCfg = "Configuration for Autodesk Inventor® plugin";

        public const string Publisher = "Example Software, Inc.";

        public const string DescriptionProvider = "Autodesk Inventor® plugin for JALVIREX";

        public const string DisplayName = "Autodesk Inventor® plugin for JALVIREX";

        /// <summary>
        /// Parsed once, when the class is first used; Guid's string constructor accepts both the
        /// braced and the bare form, and a string it cannot parse would surface as a
        /// type-initialization failure here.
        /// </summary>
        public static Guid ProviderId { get; } = new Guid(ProviderIdString);
    }

    internal sealed class InventorProviderIdentity : IProviderIdentity
    {
        /// <summary>
        /// Loaded once per instance; every Icon call hands out this same array reference.
        /// </summary>
        private readonly byte[] _icon = Resource.file;

        public InventorProviderIdentity(FileReferencesProviderProperties referenceProperties)
        {
            if (referenceProperties == null)
            {
                throw new ArgumentNullException(nameof(referenceProperties));
            }

            // Only the array is kept from the holder, which is registered as a singleton, so this
            // reads from the container's single holder instance.
            FileReferenceProperties = referenceProperties.Array;
        }

        public string ProviderIdString => IdentityStatic.ProviderIdString;

        public Guid ProviderId => IdentityStatic.ProviderId;

        public string DisplayName => IdentityStatic.DisplayName;

        public string Version => IdentityStatic.Version;

        /// <summary>
        /// Informational texts are empty strings rather than null; BrandLogo is the only member
        /// that returns null.
        /// </summary>
        public string ReleaseInfo => string.Empty;

        public string CopyrightInfo => string.Empty;

        public string LicenseInfoSource => string.Empty;

        public string Credits => string.Empty;

        public byte[] Icon => _icon;

        public byte[] BrandLogo => null;

        /// <summary>
        /// General and file-property lists are always empty; only FileReferenceProperties comes
        /// from injected data.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IProviderProperty> Properties => Array.Empty<IProviderProperty>();

        public System.Collections.Generic.IEnumerable<IProviderProperty> FilePropertyProperties => Array.Empty<IProviderProperty>();

        public System.Collections.Generic.IEnumerable<IProviderProperty> FileReferenceProperties { get; }
    }

    public static class ServiceCollectionExtension
    {
        public static void AddInventorProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            IAppSettings appSettings = sc.AddInventorProviderCommon(configurationAssembly);
            // The logger passed here is the static NoOpLogger instance, since the container is
            // still being filled and cannot supply one yet.
            sc.AddInventorFileOperationProvider(appSettings, NoOpLogger.Instance);

            // Config
            sc.AddInventorFileOperationProviderConfiguration();
        }

        /// <summary>
        /// The returned settings must be handed to AddInventorFileOperationProvider by any caller
        /// that uses these steps separately instead of through AddInventorProvider.
        /// </summary>
        public static IAppSettings AddInventorProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            InventorFileOperationProviderStaticInitialization.Initialize();

            // Identity
            sc.AddSingleton<IProviderIdentity, InventorProviderIdentity>();

            // Property Singleton
            sc.AddSingleton<FileReferencesProviderProperties>();

            // Providers
            sc.AddProvidersCommon();
            return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
        }

        public static void AddInventorFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddFileOperationProviderConfigurationWithReferenceAndPropertyConfigurations();
        }

        /// <summary>
        /// Native library resolution runs immediately during setup, before any provider is
        /// registered. Both providers are singletons, so one instance of each serves all threads,
        /// which is why the property provider keeps its thumbnail in thread-local storage.
        /// </summary>
        public static void AddInventorFileOperationProvider(this IServiceCollection sc, IAppSettings appSettings, Autodesk.Common.Logging.ILogger logger)
        {
            // We need the Dbx native library to be part of this Add-in assembly, not just the services assembly.
            // This is a poor man's workaround because currently we can't acquire our Assembly info of this add-in
            // to let our service acquire Assembly of the add-in, which if added with our DI we would acquire the
            // Add-in assembly instead.
            ObjectDbxResolverForCallingAssembly.ResolveObjectDbx(appSettings, logger);

            // File Operation Providers
            sc.AddFileOperationProviderWithReferenceAndPropertyServices();

            // File Reference Provider
            sc.AddSingleton<IFileReferenceProvider, InventorFileReferenceProvider>();

            // File Property Provider
            sc.AddSingleton<IFilePropertyProvider, InventorFilePropertyProvider>();

            // Services
            sc.AddInventorFileServices();
        }
    }
}
