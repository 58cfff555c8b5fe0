namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    using Commands = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

    /// <summary>
    /// Provides results that define the type of file operations the client may execute. The results also includes a reason for denial.
    /// </summary>
    public class AllowedFileOperationResults
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowedFileOperationResults"/> class.
        /// </summary>
        /// <param name="acceptedOperation">The type of acceptable operations on the file.</param>
        public AllowedFileOperationResults(FileOperation acceptedOperation)
        {
            // An allowed result always has an empty reason, never null.
            this.AcceptedOperation = acceptedOperation;
            // The reason is set to an empty string so that the host always receives a string.
            this.ReasonForDenial = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowedFileOperationResults"/> class.
        /// </summary>
        /// <param name="reasonForDenial">The reason for why a file operation is disallowed.</param>
        public AllowedFileOperationResults(string reasonForDenial)
        {
            // A denial always allows no operations. Only a reason is supplied.
            this.AcceptedOperation = FileOperation.None;
            this.ReasonForDenial = reasonForDenial;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the operations kind that are allowed on the <see cref="Item"/>.
        /// </summary>
        public FileOperation AcceptedOperation { get; set; }

        /// <summary>
        /// Gets or sets the reason behind providing denial for the operation on this file.
        /// </summary>
        public string ReasonForDenial { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Serializes to the provider views AllowedFileOperationResults.
        /// </summary>
        /// <returns>The provider views AllowedFileOperationResults object.</returns>
        internal Commands.AllowedFileOperationResults ToProviderViews()
        {
            // Both fields are passed as they stand. A reason set to null after construction is
            // passed on as null.
            return new Commands.AllowedFileOperationResults((Commands.FileOperations)this.AcceptedOperation, this.ReasonForDenial);
        }

        #endregion
    }
}
