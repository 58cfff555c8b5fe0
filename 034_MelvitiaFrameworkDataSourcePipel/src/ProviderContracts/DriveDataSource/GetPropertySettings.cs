using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Container class that holds information about how to gather properties.
    /// </summary>
    [Serializable]
    public struct GetPropertySettings
    {
        /// <summary>
        /// Constructor for the GetPropertySettings class.
        /// </summary>
        public GetPropertySettings(int thumbnailSize)
        {
            // ThumbnailSize gives the requested thumbnail size, and the code does not check its
            // range.
            this.ThumbnailSize = thumbnailSize;
        }

        /// <summary>
        /// The size of the thumbnail to retrieve.
        /// </summary>
        public int ThumbnailSize { get; set; }
    }
}
