using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    [Serializable]
    public struct UpdateFilePropertiesResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateFilePropertiesResult(UpdatedFileProperty[] updatedFileProperties, ProviderPropertyResult[] providerPropertyResults, ProcessedStatus processedStatus, Exception exception)
            : this()
        {
            // ProcessedStatus and Exception are stored as given; the constructor does not make
            // them agree.
            this.ProviderPropertyResults = providerPropertyResults;
            this.UpdatedFileProperties = updatedFileProperties;
            this.ProcessedStatus = processedStatus;
            this.Exception = exception;

        }
        /// <summary>
        /// The file's updated properties.
        /// </summary>
        public UpdatedFileProperty[] UpdatedFileProperties { get; private set; }

        /// <summary>
        /// The provider's result properties.
        /// </summary>
        public ProviderPropertyResult[] ProviderPropertyResults { get; private set; }

        /// <summary>
        /// Gets the process status.
        /// </summary>
        public ProcessedStatus ProcessedStatus { get; private set; }

        /// <summary>
        /// An exception if an error occured.
        /// </summary>
        public Exception Exception { get; private set; }
    }
}
