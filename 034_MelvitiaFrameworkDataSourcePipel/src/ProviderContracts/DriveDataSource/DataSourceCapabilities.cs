using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Defines the capabilities of a DataSourceProvider
    /// </summary>
    [Serializable]
    public struct DataSourceCapabilities
    {
        /// <summary>
        /// Represents the references capabilitiy of an IDataSourceProvider.
        /// If true, the provider sets references for each item downloaded, which would be
        /// whatever lightweight information is needed to recreate the file.
        /// 
        /// Examples:
        ///     TFS - changeset
        ///     SharePoint - none
        /// </summary>
        public bool References { get; set; }

        /// <summary>
        /// Represents the references capabilitiy of an IDataSourceProvider.
        /// If true, the provider sets references for each item downloaded, which would be
        /// the research id of the entity.
        /// 
        /// Examples:
        ///     TFS - changeset
        ///     SharePoint - none
        /// </summary>
        public bool UsePathBasedReferences { get; set; }


        /// <summary>
        /// Determines if the components supports upload or not. 
        /// </summary>
        public bool Upload { get; set; }

        /// <summary>
        /// Determines if the components supports download or not. 
        /// </summary>
        public bool Download { get; set; }

        /// <summary>
        /// Determines if the components supports delete or not. 
        /// </summary>
        public bool Delete { get; set; }

	    /// <summary>
        /// Determines if the components supports thumbnails or not. 
        /// </summary>
         public bool Thumbnails { get; set; }

        /// <summary>
        /// Determines if the components supports Signing In or not. 
        /// </summary>
        public bool SignIn { get; set; }

        /// <summary>
        /// Determines if the components supports SignOut or not. 
        /// </summary>
        public bool SignOut { get; set; }

        /// <summary>
        /// While this capability does not directly support sign in operations,
        /// it is very relevant and if this value is true and the capability definition
        /// should be used in contextual capability checks and filters.
        /// 
        /// If this value is true, the application will prompt the user for credentials
        /// to authenticate with the host. (if needed)
        /// </summary>
        public bool UsesSingleSignOn { get; set; }

        /// <summary>
        /// Determines if the components supports locking or not. 
        /// </summary>
        public bool Locking { get; set; }

        /// <summary>
        /// Parameters are in the same order as the properties. Callers pass ten bools by position,
        /// so a swapped argument will still compile.
        /// </summary>
        public DataSourceCapabilities(
            bool references, 
            bool usePathBasedReferences, 
            bool upload, 
            bool download, 
            bool delete,
            bool thumbnails,
            bool signIn, 
            bool signOut,
            bool usesSingleSignOn,
            bool locking)
        {
            this.References = references;
            this.UsePathBasedReferences = usePathBasedReferences;
            this.Upload = upload;
            this.Download = download;
            this.Delete = delete;
            this.Thumbnails = thumbnails;
            this.SignIn = signIn;
            this.SignOut = signOut;
            this.UsesSingleSignOn = usesSingleSignOn;
            this.Locking = locking;
        }


        #region Equality

        /// <summary>
        /// Only References, Upload and Download are compared. Two capability sets that differ in
        /// Delete, Thumbnails, SignIn, SignOut, UsesSingleSignOn, Locking or UsePathBasedReferences
        /// compare equal.
        /// </summary>
        public override bool Equals( object obj )
        {
            if(!( obj is DataSourceCapabilities ))
                return false;

            DataSourceCapabilities item = (DataSourceCapabilities)obj;

            // BridgeProviderInformation.Equals calls this, so it inherits the same three-flag
            // comparison.
            return References.Equals(item.References) && Upload.Equals(item.Upload)  && Download.Equals(item.Download);
        }

        public static bool operator == (DataSourceCapabilities item1, DataSourceCapabilities item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator != (DataSourceCapabilities item1, DataSourceCapabilities item2)
        {
            return ! item1.Equals(item2);
        }

        /// <summary>
        /// Sums the hashes of the same three flags that Equals compares, so equal values always
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return References.GetHashCode() + Upload.GetHashCode() + Download.GetHashCode();
        }

        #endregion
    }
}
