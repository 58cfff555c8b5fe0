using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Results from the combination of all features and rights test.
    /// </summary>
    [Serializable]
    public struct AllowedFileOperationResults
    {
        /// <summary>
        /// Constructor of AllowedFileOperationResults.
        /// </summary>
        public AllowedFileOperationResults(FileOperations acceptedOperation, string reasonForDenial)
            : this()
        {
            // ReasonForDenial is expected to be empty or null when nothing was denied.
            this.AcceptedOperation = acceptedOperation;
            this.ReasonForDenial = reasonForDenial;
        }

        /// <summary>
        /// Indicates which reason(s) were accepted.
        /// </summary>
        public FileOperations AcceptedOperation { get; set; }

        /// <summary>
        /// Indicates the reason behind the denial of the operation, if any.
        /// </summary>
        public string ReasonForDenial { get; set; }
    }

}
