/*
 * Holds the seven internal services the core needs, each passed to the constructor and exposed
 * read-only. Construction fails fast with ArgumentNullException on any null argument, so every
 * property is non-null on a built instance. Dispose releases only the process parenter; the other
 * six services are not disposed here.
 */
using JALVIREX.Common.Contracts.DotNetSystem;
using JALVIREX.Core.Caching;
using JALVIREX.Core.Configuration;
using JALVIREX.Core.FileProperties;
using JALVIREX.Core.FileReferences;
using JALVIREX.SDK.Common;
using System;

namespace JALVIREX.Core
{
    internal sealed class CoreDependenciesInternal : ICoreDependenciesInternal
    {
        /// <summary>
        /// Arguments are checked in order, so the first null one decides which parameter name the
        /// exception reports.
        /// </summary>
        public CoreDependenciesInternal(IFileReferenceServiceFactory fileReferenceServiceFactory, IFilePropertyServiceFactory filePropertyServiceFactory, IConfigurationFactory configurationFactory, IFrameworkCacheManager frameworkCacheManager, IFrameworkCacheConfigManager frameworkCacheConfigManager, IOperationProviderProperties providerProperties, IProcessParenter processParenter)
        {
            FileReferenceServiceFactory = fileReferenceServiceFactory ?? throw new ArgumentNullException(nameof(fileReferenceServiceFactory));
            FilePropertyServiceFactory = filePropertyServiceFactory ?? throw new ArgumentNullException(nameof(filePropertyServiceFactory));
            ConfigurationFactory = configurationFactory ?? throw new ArgumentNullException(nameof(configurationFactory));
            FrameworkCacheManager = frameworkCacheManager ?? throw new ArgumentNullException(nameof(frameworkCacheManager));
            FrameworkCacheConfigManager = frameworkCacheConfigManager ?? throw new ArgumentNullException(nameof(frameworkCacheConfigManager));
            ProviderProperties = providerProperties ?? throw new ArgumentNullException(nameof(providerProperties));
            ProcessParenter = processParenter ?? throw new ArgumentNullException(nameof(processParenter));
        }

        public IFileReferenceServiceFactory FileReferenceServiceFactory { get; }
        public IFilePropertyServiceFactory FilePropertyServiceFactory { get; }
        public IConfigurationFactory ConfigurationFactory { get; }
        public IFrameworkCacheManager FrameworkCacheManager { get; }
        public IFrameworkCacheConfigManager FrameworkCacheConfigManager { get; }
        public IOperationProviderProperties ProviderProperties { get; }
        public IProcessParenter ProcessParenter { get; }

        public void Dispose()
        {
            // Only ProcessParenter is disposed, and a repeated Dispose call is forwarded to it
            // again.
            ProcessParenter?.Dispose();
        }
    }
}
