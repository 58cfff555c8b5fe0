using System;
using JALVIREX.AddIns.Contracts;
using JALVIREXAddIns = JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    /// <summary>
    /// Wraps JALVIREXAddIns.IFileOperationProvider and converts data types if needed
    /// </summary>
    public class FileOperationProviderWrapper : IFileOperationProvider, JALVIREXAddIns.IFileOperationProvider
    {
        /// <summary>
        /// Required; each service property converts the wrapped provider's service on every read,
        /// so callers get a new wrapper each time.
        /// </summary>
        private readonly JALVIREXAddIns.IFileOperationProvider _provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileOperationProviderWrapper"/> class.
        /// </summary>
        /// <param name="provider">The provider to wrap.</param>
        public FileOperationProviderWrapper(JALVIREXAddIns.IFileOperationProvider provider) =>
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));

        /// <summary>
        /// A provider without a reference service gives null.
        /// </summary>
        public References.IFileReferenceService FileReferenceService =>
            _provider.FileReferenceService?.ConvertFileReferenceServiceToMaf();

        JALVIREXAddIns.IFileReferenceService JALVIREXAddIns.IFileOperationProvider.FileReferenceService => _provider.FileReferenceService;

        /// <summary>
        /// A provider without a property service gives null.
        /// </summary>
        public FileProperties.IFilePropertyService FilePropertyService =>
            _provider.FilePropertyService?.ConvertFilePropertyServiceToMaf();

        JALVIREXAddIns.IFilePropertyService JALVIREXAddIns.IFileOperationProvider.FilePropertyService => _provider.FilePropertyService;

        /// <summary>
        /// Initializes by the specified ContextRequest.
        /// </summary>
        /// <param name="initContext">The initialize context.</param>
        public void Initialize(IInitializationContext initContext) => _provider.Initialize(initContext);

        /// <summary>
        /// Both Initialize overloads forward the same context to the wrapped provider without
        /// conversion.
        /// </summary>
        public void Initialize(JALVIREXAddIns.IInitializationContext initContext) =>
            _provider.Initialize(initContext);
    }
}
