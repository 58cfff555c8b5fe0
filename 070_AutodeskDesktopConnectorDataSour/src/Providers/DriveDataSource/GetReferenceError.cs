using IGetReferenceError = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a reference where failed due to an exception.
    /// </summary>
    public class GetReferenceError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetReferenceError"/> class.
        /// </summary>
        /// <param name="providerName">Reference Provider Name</param>
        /// <param name="fileName">Reference File Name</param>
        /// <param name="errorMessage">Error Message</param>
        public GetReferenceError(string providerName, string fileName, string errorMessage)
        {
            // Values are stored as given; null or empty strings are not rejected.
            ProviderName = providerName;
            FileName = fileName;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Reference Provider Name
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// Reference File Name
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Error Message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Passes the three strings straight through in the same order as the constructor.
        /// </summary>
        internal IGetReferenceError ToProviderViews()
        {
            return new IGetReferenceError(ProviderName, FileName, ErrorMessage);
        }
    }
}
