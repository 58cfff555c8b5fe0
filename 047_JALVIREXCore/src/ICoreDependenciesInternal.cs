using System;
using JALVIREX.SDK.Common;
using JALVIREX.Core.Configuration;
using JALVIREX.Core.Caching;
using JALVIREX.Core.FileProperties;
using JALVIREX.Core.FileReferences;
using JALVIREX.Common.Contracts.DotNetSystem;

namespace JALVIREX.Core
{
    /// <summary>
    /// Provides all dependencies required by the framework.
    /// </summary>
    internal interface ICoreDependenciesInternal : IDisposable
    {
        /// <summary>
        /// Gets FileReferenceServiceFactory instance;
        /// </summary>
        IFileReferenceServiceFactory FileReferenceServiceFactory { get; }

        /// <summary>
        /// Gets FilePropertyService;
        /// </summary>
        IFilePropertyServiceFactory FilePropertyServiceFactory { get; }

        /// <summary>
        /// Gets IConfigurationFactory.
        /// </summary>
        IConfigurationFactory ConfigurationFactory { get; }
        
        /// <summary>
        /// Gets frameworkCacheData
        /// </summary>
        IFrameworkCacheManager FrameworkCacheManager { get; }
        
        /// <summary>
        /// Gets IFrameworkCacheConfigManager.
        /// </summary>
        IFrameworkCacheConfigManager FrameworkCacheConfigManager { get; }

        /// <summary>
        /// Get IOperationProviderProperties which holds ProviderProperties
        /// </summary>
        IOperationProviderProperties ProviderProperties { get; }

        /// <summary>
        /// Gets ProcessParenter
        /// </summary>
        IProcessParenter ProcessParenter { get; }
    }
}
