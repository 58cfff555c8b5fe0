using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Container class that holds information about how many uploads the provider
    /// can process at once.
    /// </summary>
    [Serializable]
    public struct UploadSettings
    {
        /// <summary>
        /// Constructor for the UploadSettings class.
        /// </summary>
        public UploadSettings(int numberOfThreadsToUse, string messageToUserForZeroThreads)
        {
            // A value of 0 means no extra upload threads are used, and MessageToUserForZeroThreads
            // is the text shown to the user in that case.
            this.NumberOfThreadsToUse = numberOfThreadsToUse;
            this.MessageToUserForZeroThreads = messageToUserForZeroThreads;
        }

        /// <summary>
        /// The number of simultaneous uploads to a provider.
        /// 
        /// Providers are typically safe to set this to 3
        /// per Microsoft's recommended maximum simultaneous connections.
        /// </summary>
        public int NumberOfThreadsToUse { get; set; }

        /// <summary>
        /// The message displayed when the Provider does not want client to
        /// use extra threads to upload. 
        /// </summary>
        public string MessageToUserForZeroThreads { get; set; }

    }
}
