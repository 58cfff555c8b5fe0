/*
 * Read-only switches for a dependency scan: which kinds of support file to include, whether stored
 * paths are used, and whether to include reference metadata.
 */
namespace DBXEngineWrapper
{
    public interface IDependencySettings
    {
        public bool IncludeFontFiles { get; }
        public bool IncludePlotFiles { get; }
        public bool IncludePhotoMetricFiles { get; }
        public bool IncludeMaterialTextureFiles { get; }
        public bool UseStoredPaths { get; }
        public bool IncludeReferenceMetadata { get; }
    }
}
