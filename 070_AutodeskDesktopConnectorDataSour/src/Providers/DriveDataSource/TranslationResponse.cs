using Autodesk.Common.IO;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a result of translating an item to a local file.
    /// </summary>
    public class TranslationResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationResponse"/> class.
        /// </summary>
        /// <param name="status">The <see cref="TranslationStatus"/> of the <see cref="ItemTranslation"/></param>
        /// <param name="localPath">The local path of the <see cref="ItemTranslation"/></param>
        public TranslationResponse(TranslationStatus status, FilePath localPath)
        {
            // A null localPath is allowed; the host then receives a FilePath holding null.
            Status = status;
            LocalPath = localPath;
        }

        /// <summary>
        /// Defaults to Success with no path.
        /// </summary>
        public TranslationResponse() : this(TranslationStatus.Success, null)
        {
        }

        internal ProviderViews.TranslationResponse ToProviderViews()
        {
            // Always wraps the path, even when LocalPath is null.
            return new ProviderViews.TranslationResponse((ProviderViews.TranslationStatus)Status, new ProviderViews.FilePath(LocalPath?.Value));
        }

        /// <summary>
        /// The translation status indicates the the performance of the translation. If the translation was not
        /// successful, the provider should set an appropriate status that may be used by the caller to handle the
        /// error. If the translation failed for an unknown reason, then the Failed status should be used.
        /// </summary>
        public TranslationStatus Status { get; set; }

        /// <summary>
        /// Translated local path.
        /// </summary>
        public FilePath LocalPath { get; set; }

        /// <summary>
        /// A status enum that describes a translation result.
        /// </summary>
        public enum TranslationStatus
        {
            Success,
            ItemNotFound,
            DriveOffline,
            NotSupported,
            /// <summary>
            /// Use when no more specific status fits.
            /// </summary>
            Failed
        }
    }
}
