namespace JALVIREX.Providers
{
    /// <summary>
    /// Provides constant Property names.
    /// </summary>
    public static class ProviderPropertyNames
    {
        /// <summary>
        /// Used to indicate whether the ThumbnailSource successfully checked for a file.
        /// Boolean indicating if the thumbnailSource chek was successfull
        /// </summary>
        public static readonly string FilePropertyThumbnailSourceCheck =
            "FileProperty.ThumbnailSource.Check";

        /// <summary>
        /// Used to indicate the ThumbnailSource Cfg Result.
        /// Boolean indicating if the thumbnailSource still allowed for Services do process
        /// </summary>
        public static readonly string FilePropertyThumbnailSourceResult =
            "FileProperty.ThumbnailSource.Result";
    }
}
