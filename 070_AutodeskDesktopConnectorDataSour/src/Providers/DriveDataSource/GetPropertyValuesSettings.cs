using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Settings the host sends with a property request; only the thumbnail size is carried over.
    /// </summary>
    public class GetPropertyValuesSettings
    {
        internal GetPropertyValuesSettings(ProviderViews.GetPropertySettings settings)
        {
            // Meaningful only for thumbnail properties; for any other property the value should
            // not be read.
            ThumbnailSize = settings.ThumbnailSize;
        }

        /// <summary>
        /// Represents the square dimensions in pixels for a thumbnail property request. Only valid when requesting a thumbnail property.
        /// </summary>
        public int ThumbnailSize { get; }
    }
}
