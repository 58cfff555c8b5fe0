using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Specifies the capabilities of the DataSource to the DesktopConnector</summary>
    public class DataSourceCapabilities
    {
        /// <summary>Constructs a DataSourceCapabilities object.</summary>
        public DataSourceCapabilities()
        {
            // Defaults turn on references, upload, download, delete, thumbnails, sign-in and
            // sign-out; path-based references, single sign-on and locking stay off until a
            // provider sets them.
            References = true;
            UsePathBasedReferences = false;
            Upload = true;
            Download = true;
            Delete = true;
            Thumbnails = true;
            SignIn = true;
            SignOut = true;
            UsesSingleSignOn = false;
            Locking = false;
        }

        /// <summary>
        /// Copies every flag one to one from the provider view, so a flag added to V1500 must also
        /// be added here or it will silently keep the default false.
        /// </summary>
        internal DataSourceCapabilities(V1500.DataSourceCapabilities capabilities)
        {
            this.References = capabilities.References;
            this.UsePathBasedReferences = capabilities.UsePathBasedReferences;
            this.Upload = capabilities.Upload;
            this.Download = capabilities.Download;
            this.Delete = capabilities.Delete;
            this.Thumbnails = capabilities.Thumbnails;
            this.SignIn = capabilities.SignIn;
            this.SignOut = capabilities.SignOut;
            this.UsesSingleSignOn = capabilities.UsesSingleSignOn;
            this.Locking = capabilities.Locking;
        }

        /// <summary>Controls automatic inclusion of externally referenced files when files are uploaded.</summary>
        public bool References { get; set; }

        /// <summary>
        /// Indicates if references from Inventor and AutoCAD files in this data source are stored as full paths rather than relative paths.
        /// </summary>
        public bool UsePathBasedReferences { get; set; }

        /// <summary>Enables support for uploading data to this DataSource.</summary>
        public bool Upload { get; set; }

        /// <summary>Enables support for downloading data from this DataSource.</summary>
        public bool Download { get; set; }

        /// <summary>Enables support for deleting data in this DataSource.</summary>
        public bool Delete { get; set; }

        /// <summary>Enables support for the Thumbnail like Icon data.</summary>
        public bool Thumbnails { get; set; }

        /// <summary>Enables support for user signin in Desktop Connector environment.</summary>
        public bool SignIn { get; set; }

        /// <summary>Enables support for user signout in Desktop Connector environment.</summary>
        public bool SignOut { get; set; }

        /// <summary>Enables support for user autodesk single-sign-on in Desktop Connector environment.</summary>
        public bool UsesSingleSignOn { get; set; }

        /// <summary>Enables support for file locking/unlocking in Desktop Connector environment.</summary>
        public bool Locking { get; set; }

        /// <summary>
        /// Positional arguments must stay in the same order as the V1500 constructor; swapping two
        /// bools compiles but reports the wrong capability.
        /// </summary>
        internal V1500.DataSourceCapabilities ToProviderViews()
        {
            // The order here mirrors the copy constructor above, so a round trip keeps every flag.
            return new V1500.DataSourceCapabilities(References, UsePathBasedReferences, Upload, Download, Delete, Thumbnails, SignIn, SignOut, UsesSingleSignOn, Locking);
        }
    }
}
