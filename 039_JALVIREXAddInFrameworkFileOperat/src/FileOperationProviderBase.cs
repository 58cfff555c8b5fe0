/*
 * Base class for file operation providers that serves both the local provider interface and the
 * contract interface, with each contract member forwarding to its local counterpart. Subclasses
 * supply the two services and the configuration. Initialization goes to an internal helper that
 * each instance creates for itself.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    public abstract class FileOperationProviderBase : IFileOperationProvider, AddIns.Contracts.IFileOperationProvider
    {
        private readonly IFileOperationProviderBaseInternal _fileOperationProviderBaseInternal;

        protected FileOperationProviderBase()
        {
            // The helper receives this before any derived constructor body has run.
            _fileOperationProviderBaseInternal = ServiceCollection.CreateFileOperationProviderBaseInternal(this);
        }

        public abstract References.IFileReferenceService FileReferenceService { get; }

        AddIns.Contracts.IFileReferenceService AddIns.Contracts.IFileOperationProvider.FileReferenceService => FileReferenceService;

        public abstract FileProperties.IFilePropertyService FilePropertyService { get; }

        AddIns.Contracts.IFilePropertyService AddIns.Contracts.IFileOperationProvider.FilePropertyService => FilePropertyService;

        public abstract IFileOperationProviderConfiguration GetProviderConfiguration();

        public virtual void Initialize(IInitializationContext initContext)
        {
            _fileOperationProviderBaseInternal.Initialize(initContext);
        }

        /// <summary>
        /// Converts the contract context to the local type and then calls the virtual Initialize,
        /// so an override runs on both paths. An override that does not call base never reaches the
        /// helper.
        /// </summary>
        void AddIns.Contracts.IFileOperationProvider.Initialize(AddIns.Contracts.IInitializationContext initContext)
        {
            var typeConversionResult = initContext.ConvertInitializationContextToMaf();
            Initialize(typeConversionResult);
        }
    }
}
