using System;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.IO.Implementation;
using gRPCDotNetNamedPipesWrapper;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Common.Contracts.DotNetSystem;
using JALVIREX.Common.Utils;
using JALVIREX.Core;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.gRPC;
using JALVIREX.Core.Extensions.Services;
using JALVIREX.Service.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Client.SDK
{
    /// <summary>
    /// The core run inside the client's own process ("direct" mode): this is where the core's
    /// services are composed, and the add-in processes are started from here.
    /// </summary>
    public class JalvirexCoreApi : IJalvirexApi, IDisposable
    {
        private ServiceProvider _serviceProvider;
        private IJalvirexFileReferenceApi _fileReferenceApi;
        private IJalvirexFilePropertyApi _filePropertyApi;
        private IJalvirexConfigurationApi _configurationApi;
        private IJalvirexFrameworkApi _frameworkApi;

        public IJalvirexFileReferenceApi FileReferenceApi => _fileReferenceApi ?? throw NotInitialized();

        public IJalvirexFilePropertyApi FilePropertyApi => _filePropertyApi ?? throw NotInitialized();

        public IJalvirexConfigurationApi ConfigurationApi => _configurationApi ?? throw NotInitialized();

        public IJalvirexFrameworkApi FrameworkApi => _frameworkApi ?? throw NotInitialized();

        /// <summary>
        /// Composes the core's services and initializes the file operation manager, which starts
        /// the add-in processes found under the pipeline directory.
        /// </summary>
        public async Task InitializeAsync(CoreInitSettings coreInitSettings)
        {
            var services = new ServiceCollection();
            services.AddCore();
            services.AddGRPCAddIn();
            services.AddGRPCDotNetNamedPipesWrapper();
            services.AddSingleton<IProcessMethods, ProcessMethods>();
            services.AddSingleton<IProcessParenter, ProcessParenter>();
            services.AddSingleton<IFileSystem, FileSystem>();
            services.AddSingleton<ICoreDependencies, CoreDependencies>();
            _serviceProvider = services.BuildServiceProvider();
            CoreDependenciesStatic.InitializeDependencies(_serviceProvider);

            var settings = new InitializationSettings(coreInitSettings.PipelineDirectory, coreInitSettings.ProviderLookupPaths, false,
                coreInitSettings.RollingLogConfiguration, coreInitSettings.JalvirexCoreCfgFileLocation);
            await FileOperationManager.Initialize(settings, coreInitSettings.Callback).ConfigureAwait(false);

            _fileReferenceApi = new CoreFileReferenceApi();
            _filePropertyApi = new CoreFilePropertyApi();
            _configurationApi = new CoreConfigurationApi();
            _frameworkApi = new CoreFrameworkApi();
        }

        /// <summary>Cancels a running operation that was started with the given token.</summary>
        public OperationCancellationResult CancelOperation(OperationCancellationToken token) => ServiceBase.CancelOperation(token);

        private static InvalidOperationException NotInitialized() => new InvalidOperationException(nameof(InitializeAsync) + " has not completed.");

        /// <summary>Disposing the services stops the add-in processes the core started.</summary>
        public virtual void Dispose()
        {
            _serviceProvider?.Dispose();
            _serviceProvider = null;
        }
    }
}
