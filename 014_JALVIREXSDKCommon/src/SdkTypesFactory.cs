using System;
using System.Resources;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Factory for common types.
    /// </summary>
    public sealed class SdkTypesFactory : ISdkTypesFactory
    {
        private readonly ILogging _logging;
        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
        private readonly IProviderTypesFactory _providerTypesFactory;

        /// <summary>
        /// Factory ctor
        /// </summary>
        /// <param name="logging">Logging Instance</param>
        /// <param name="fileOperationProviderTypesFactory">File operation provider types factory</param>
        /// <param name="providerTypesFactory">Provider types factory</param>
        public SdkTypesFactory(
            ILogging logging, 
            IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IProviderTypesFactory providerTypesFactory)
        {
            // Null logging or file-operation factory fails at construction, so a bad registration
            // surfaces when the container resolves this singleton.
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            // Unlike the other two arguments, a null provider types factory is accepted here and
            // handed on to FilePropertyCfgMgr as is.
            _providerTypesFactory = providerTypesFactory;
        }

        /// <summary>
        /// Generates file property manager config instance
        /// </summary>
        /// <returns>FilePropertyCfgMgr</returns>
        public IFilePropertyCfgMgr CreateFilePropertyCfgMgr(string configFile, ResourceManager customDisplayNameManager)
        {
            // Each call builds a new FilePropertyCfgMgr for the given config file and display-name
            // manager, sharing this factory's injected dependencies.
            return new FilePropertyCfgMgr(_logging, _fileOperationProviderTypesFactory, _providerTypesFactory, configFile, customDisplayNameManager);
        }
    }
}
