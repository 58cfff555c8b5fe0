using System.AddIn.Contract;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// The enumeration describes the update state.
    /// </summary>
    public enum FileState
    {
        /// <summary>
        /// The file was not processed at all.
        /// </summary>
        NotProcessed,

        /// <summary>
        /// The file was updated.
        /// </summary>
        Updated,

        /// <summary>
        /// The file failed to update. The exception or a custom exception should be available to inform the host of the problem.
        /// </summary>
        Failed,

        /// <summary>
        /// The file didn't require any update.
        /// </summary>
        NoUpdateNeeded
    }
}
