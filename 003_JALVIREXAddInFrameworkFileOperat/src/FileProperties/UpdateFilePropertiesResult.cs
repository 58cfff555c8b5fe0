using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;

using JALVIREX.AddIns.Contracts;


namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.FileProperties
{
    /// <summary>
    /// Returned from an <see cref="IFilePropertyService.UpdateFileProperties"/>
    /// </summary>
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UpdateFilePropertiesResult : IUpdateFilePropertiesResult
    {
        private UpdatedFileProperty[] _updatedFileProperties;
        private ProviderPropertyResult[] _providerPropertyResults;
        private ProcessedStatus _processedStatus;
        private Exception _exception;

        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="updatedFileProperties">The file properties and the update status for each associated file property</param>
        /// <param name="providerPropertyResults">Additional information specific to the provider that implemented <see cref="IFilePropertyService.UpdateFileProperties"/></param>
        /// <param name="processedStatus">Indicates whether the properties were updated successfully</param>
        /// <param name="exception">Details about the error(s), if any</param>
        public UpdateFilePropertiesResult(UpdatedFileProperty[] updatedFileProperties, ProviderPropertyResult[] providerPropertyResults, ProcessedStatus processedStatus, Exception exception)
        {
            _updatedFileProperties = updatedFileProperties;
            _providerPropertyResults = providerPropertyResults;
            _processedStatus = processedStatus;
            _exception = exception;
        }

        /// <summary>
        /// The file properties and the update status for each associated file property
        /// </summary>
        public UpdatedFileProperty[] UpdatedFileProperties
        {
            get { return _updatedFileProperties; }
        }

        /// <summary>
        /// Additional information specific to the provider that implemented <see cref="IFilePropertyService.UpdateFileProperties"/>
        /// </summary>
        public ProviderPropertyResult[] ProviderPropertyResults
        {
            get { return _providerPropertyResults; }
        }

        /// <summary>
        /// Indicates whether the properties were updated successfully
        /// </summary>
        public ProcessedStatus ProcessedStatus
        {
            get { return _processedStatus; }
        }

        /// <summary>
        /// Details about the error(s), if any
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        #region IUpdateFilePropertiesResult implementation

        IEnumerable<IProviderPropertyResult> IUpdateFilePropertiesResult.ProviderPropertyResults => ProviderPropertyResult.Convert(ProviderPropertyResults);
        JALVIREX.AddIns.Contracts.ProcessedStatus IUpdateFilePropertiesResult.ProcessedStatus => (JALVIREX.AddIns.Contracts.ProcessedStatus)ProcessedStatus;
        IEnumerable<IUpdatedFileProperty> IUpdateFilePropertiesResult.UpdatedFileProperties
            => UpdatedFileProperty.Convert(UpdatedFileProperties);

        #endregion
    }
}
