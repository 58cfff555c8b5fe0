using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Defines information about the host that may be useful for the
    /// provider implementation.  
    /// </summary>
    [Serializable]
    public struct HostInformation
    {
        /// <summary>
        /// The version of the executing host.
        /// </summary>
        public string VersionNumber { get; set; }

        /// <summary>
        /// The release ring of the the excuting host.
        /// </summary>
        public string Ring { get; set; }

        /// <summary>
        /// The bitness adaptation of the executing host.
        /// </summary>
        public string Bitness { get; set; }

        /// <summary>
        /// The single sign on environment of the executing host.
        /// </summary>
        public DriveDataSource.SingleSignOnEnvironment SingleSignOnEnvironment { get; set; }

        #region Constructor

        /// <summary>
        /// Values are stored exactly as given. The version, ring and bitness are free-form strings,
        /// with no format checks.
        /// </summary>
        public HostInformation(
            string versionNumber, 
            string ring, 
            string bitness,
            DriveDataSource.SingleSignOnEnvironment singleSignOnEnvironment)
        {
            this.VersionNumber = versionNumber;
            this.Ring = ring;
            this.Bitness = bitness;
            this.SingleSignOnEnvironment = singleSignOnEnvironment;
        }

        #endregion
    }
}
