using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    [Serializable]
    public struct GetFilePropertiesResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetFilePropertiesResult(FileProperty[] fileProperties, ProviderPropertyResult[] resultProperties, ProcessedStatus processedStatus, Exception exception)
            : this()
        {
            // ProcessedStatus is stored independently of Exception; nothing here keeps them
            // consistent.
            this.FileProperties = fileProperties;
            this.ResultProperties = resultProperties;
            this.ProcessedStatus = processedStatus;
            this.Exception = exception;
        }

        /// <summary>
        /// The provider's result properties.
        /// </summary>
        public ProviderPropertyResult[] ResultProperties { get; private set; }

        /// <summary>
        /// The file's file properties.
        /// </summary>
        public FileProperty[] FileProperties { get; private set; }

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
